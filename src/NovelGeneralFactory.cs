using NovelImageControllerNS;
using NovelImageWindowNS;

namespace NovelGeneralFactoryNS
{
    /// <summary>
    /// Makes the drawing objects by class name, so that their users need know only the interfaces.
    /// </summary>
    public class NovelGeneralFactory
    {
        static readonly NovelGeneralFactory _instance = new NovelGeneralFactory();

        public static NovelGeneralFactory Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Returns a new object of the named class, or null for a name it does not know.
        /// </summary>
        public object CreateObject(string name)
        {
            switch (name)
            {
                case "NovelImageController":
                    return new NovelImageController();
                case "NovelImageWindow":
                    return new NovelImageWindow();
                default:
                    return null;
            }
        }
    }
}
