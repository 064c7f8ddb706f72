/*
 * Contract for building an ImageSource thumbnail from a file source at a requested width and
 * height.
 */
using System.Windows.Media;


namespace BridaTro.Controls
{
    public interface IThumbnailProvider
    {
        #region Methods
        ImageSource GenereateThumbnail(object fileSource, double width, double height);
        #endregion
    }
}
