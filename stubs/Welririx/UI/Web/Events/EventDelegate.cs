// Stand-in for the Welririx platform (not the real product): the applet callback delegate.
using Welririx.Core;

namespace Welririx.UI.Web.Events
{
    /// <summary>Callback a parent hands to a child applet; called with the child's close values.</summary>
    public delegate Result EventDelegate(params object[] args);
}
