/*
 * Declares an empty class whose constructor does nothing.
 */
namespace ObnoVan.MainViewMode
{
    public class DeviceSearch
    {
        public DeviceSearch()
        {

        }
    }
}
