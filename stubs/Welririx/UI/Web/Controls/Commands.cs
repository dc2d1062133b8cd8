// Stand-in for the Welririx platform (not the real product): page commands (act on the rendered controls) and menu commands.
using System.Collections.Generic;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A command an applet gives its page; applied to the controls before rendering.</summary>
    public abstract class ClientCommand
    {
        internal abstract void Apply(Page page);
    }

    public class CmdSetInternalButtonDisabled : ClientCommand
    {
        public CmdSetInternalButtonDisabled(string buttonId, bool disabled) : this(null, buttonId, disabled)
        {
        }

        public CmdSetInternalButtonDisabled(string navBarId, string buttonId, bool disabled)
        {
            ButtonId = buttonId;
            Disabled = disabled;
        }

        public string ButtonId { get; }
        public bool Disabled { get; }

        internal override void Apply(Page page)
        {
            System.Web.UI.WebControls.WebControl c = page.FindWx(ButtonId) as System.Web.UI.WebControls.WebControl;
            if (c != null)
            {
                c.Enabled = !Disabled;
            }
        }
    }

    public class CmdSetValidationMsg : ClientCommand
    {
        public CmdSetValidationMsg(string controlId, string message)
        {
            ControlId = controlId;
            Message = message;
        }

        public string ControlId { get; }
        public string Message { get; }

        internal override void Apply(Page page)
        {
            page.SetValidationText(ControlId, Message);
        }
    }

    public class CmdSetControlAttribute : ClientCommand
    {
        public CmdSetControlAttribute(string controlId, string attribute, object value)
        {
            ControlId = controlId;
            Attribute = attribute;
            Value = value;
        }

        public string ControlId { get; }
        public string Attribute { get; }
        public object Value { get; }

        internal override void Apply(Page page)
        {
            page.SetAttribute(ControlId, Attribute, Value);
        }
    }

    public class CmdInvokeMethod : ClientCommand
    {
        public CmdInvokeMethod(string controlId, string method)
        {
            ControlId = controlId;
            Method = method;
        }

        public string ControlId { get; }
        public string Method { get; }

        internal override void Apply(Page page)
        {
            System.Web.UI.Control c = page.FindWx(ControlId);
            System.Reflection.MethodInfo m = c == null ? null : c.GetType().GetMethod(Method, System.Type.EmptyTypes);
            if (m != null)
            {
                m.Invoke(c, null);
            }
        }
    }

    public class CmdShowTab : ClientCommand
    {
        public CmdShowTab(string tabPaneId, string tabPageId, bool show)
        {
            TabPageId = tabPageId;
            Show = show;
        }

        public string TabPageId { get; }
        public bool Show { get; }

        internal override void Apply(Page page)
        {
            TabPage tab = page.FindWx(TabPageId) as TabPage;
            if (tab != null)
            {
                tab.Visible = Show;
            }
        }
    }

    public class CmdUpdateRecordSuccess : ClientCommand
    {
        internal override void Apply(Page page)
        {
            page.AddMessage("The record was updated.");
        }
    }

    public class CmdSetActionButtonCommandsVisibility : ClientCommand
    {
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool a, string commandId, bool visible)
        {
            ButtonId = buttonId;
            CommandId = commandId;
            Visible = visible;
        }

        public string ButtonId { get; }
        public string CommandId { get; }
        public bool Visible { get; }

        internal override void Apply(Page page)
        {
            System.Web.UI.Control c = page.FindWx(CommandId);
            if (c != null)
            {
                c.Visible = Visible;
            }
        }
    }

    public class CmdShowMessageBox : ClientCommand
    {
        public enum MessageBoxType
        {
            OkOnly,
            OkCancel,
            YesNo
        }

        public CmdShowMessageBox(string message)
        {
            Message = message;
        }

        public string Message { get; }

        internal override void Apply(Page page)
        {
            page.AddMessage(Message);
        }
    }

    public class MenuCommand
    {
        public MenuCommand(string text, string handler)
        {
            Text = text;
            Handler = handler;
        }

        public string Text { get; }
        public string Handler { get; }
    }

    public class MenuCommandCollection : List<MenuCommand>
    {
    }
}
