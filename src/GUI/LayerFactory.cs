/*
 * Holds an empty class with only a parameterless constructor.
 */
namespace XEL.GUI
{
    public class LayerFactory
    {
        public LayerFactory()
        {
        }
    }
}
