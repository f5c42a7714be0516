// The ids of the head's resources (Resources/), in the numbering aapt gives them.
namespace Quanetro.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f040000;
            public const int splashscreen = 0x7f040001;
        }
    }
}
