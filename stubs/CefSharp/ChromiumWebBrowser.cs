// Stand-in for CefSharp, a browser that no registry here serves: a plain control that lets Form1
// hold its ChromiumWebBrowser field. It renders nothing.
namespace CefSharp
{
    public interface IWebBrowser
    {
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : System.Windows.Forms.Control, CefSharp.IWebBrowser
    {
    }
}
