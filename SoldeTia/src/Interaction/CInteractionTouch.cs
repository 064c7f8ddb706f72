/*
 * Plain record of eleven integers for port, distances, positions, sign size, sensor index and
 * sensor area, with a copy constructor and no change notifications.
 */
namespace SoldeTia.Interaction
{
    public class CInteractionTouch
    {
        public int nPort { get; set; }
        public int nDistPhy { get; set; }
        public int nDistPort { get; set; }
        public int nPortPosX { get; set; }
        public int nPortPosY { get; set; }
        public int nSignWidth { get; set; }
        public int nSignHeight { get; set; }
        public int nBoxPosX { get; set; }
        public int nBoxPosY { get; set; }
        public int nSensorIndex { get; set; }
        public int nSensorArea { get; set; }

        /// <summary>
        /// Copies all eleven properties one by one; because they are ints, the copy shares nothing
        /// with the source. A null argument throws NullReferenceException, and any property added
        /// later must also be copied here.
        /// </summary>
        public CInteractionTouch(CInteractionTouch buff) 
        {
            nPort = buff.nPort;
            nDistPhy = buff.nDistPhy;
            nDistPort = buff.nDistPort;
            nPortPosX = buff.nPortPosX;
            nPortPosY = buff.nPortPosY;
            nSignWidth = buff.nSignWidth;
            nSignHeight = buff.nSignHeight;
            nBoxPosX = buff.nBoxPosX;
            nBoxPosY = buff.nBoxPosY;
            nSensorIndex = buff.nSensorIndex;
            nSensorArea = buff.nSensorArea;
        }
        public CInteractionTouch() { }
    }
}
