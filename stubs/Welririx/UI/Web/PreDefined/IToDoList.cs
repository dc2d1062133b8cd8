// Stand-in for the Welririx platform (not the real product): the contract the to-do page drives.
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web.PreDefined
{
    public interface IToDoList
    {
        Result SetToDoListGridId(string gridId);
        Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters);
        Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters);
        Result PopulateToDoListActionCommands(MenuCommandCollection commands);
    }
}
