/*
 * Holds a point as integer x and y coordinates.
 */
namespace ObnoVan.Interaction
{
    class MovePoint
    {
        public int x { get; set; }
        public int y { get; set; }
    }
}
