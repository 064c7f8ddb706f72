/*
 * Holds the main unit's IP text and a list of byte lists for port data, and calls
 * OnPropertyChanged when either reference is replaced.
 */
using System.Collections.Generic;

namespace SoldeTia.Interaction
{
    public class CInteractionMainDataModel : ModelBase
    {
        private string mainInfoIP;
        private List<List<byte>> mainPortData;

        public string MainInfoIP
        {
            get { return mainInfoIP; }
            set 
            {
                mainInfoIP = value;
                OnPropertyChanged("MainInfoIP");
            }
        }

        /// <summary>
        /// Adding to or changing the inner lists raises no notification; only assigning a new outer
        /// list does.
        /// </summary>
        public List<List<byte>> MainPortData
        {
            get { return mainPortData; }
            set
            {
                mainPortData = value;
                OnPropertyChanged("MainPortData");
            }
        }

        public CInteractionMainDataModel()
        {
            // Starts with an empty outer list, so readers can enumerate MainPortData without a
            // null check unless a caller later assigns null.
            mainPortData = new List<List<byte>>();
        }
    }
}
