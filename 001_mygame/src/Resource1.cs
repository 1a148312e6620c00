using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace mygame {

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class Resource1
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        internal Resource1()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("mygame.Resource1", typeof(Resource1).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static byte[] font
        {
            get
            {
                object obj = ResourceManager.GetObject("font", resourceCulture);
                return ((byte[]) obj);
            }
        }

        internal static byte[] gra
        {
            get
            {
                object obj = ResourceManager.GetObject("gra", resourceCulture);
                return ((byte[]) obj);
            }
        }
    }

}
