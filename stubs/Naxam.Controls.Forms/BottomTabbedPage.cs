// Stand-in for Naxam's BottomTabbedPage: a TabbedPage whose tabs Android draws at the bottom.
namespace Naxam.Controls.Forms
{
    public class BottomTabbedPage : Xamarin.Forms.TabbedPage
    {
    }
}
