/*
 * States of the connection canvas, as ShapesController.MouseState reports them; Normal is select and move.
 */
namespace GaldefenFast.Global
{
    public enum MouseState
    {
        Normal = 1
    }
}
