/*
 * Three-member enum whose unassigned values run 0, 1 and 2.
 */
namespace BelreDor.BLL.Test
{
    internal enum EColorChange
    {
        One,

        Two,

        Three
    }
}
