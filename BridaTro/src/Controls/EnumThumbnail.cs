/*
 * Lists thumbnail kinds with fixed integer values, Image as 0 through FileX as 4.
 */
namespace BridaTro.Controls
{
    public enum EnumThumbnail
    {
        Image = 0, Vedio = 1,WebImage=2,Auto=3,FileX=4
    }
}
