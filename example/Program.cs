using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;

namespace MeldaLin.Example
{
    /// <summary>
    /// Plays Outlook for the addin: loads it as the VSTO runtime does, then calls the callbacks its
    /// ribbon XML names, by name, as Office does, and prints what they return.
    /// </summary>
    internal class Program
    {
        private static void Main()
        {
            Application outlook = new Application();
            Type addInType = Type.GetType("MeldaLin.ThisAddIn, MeldaLin", true);
            OutlookAddInBase addIn = (OutlookAddInBase)Activator.CreateInstance(addInType, new Factory(), new Host(outlook));
            IRibbonExtensibility ribbon = addIn.Load();

            string xml = ribbon.GetCustomUI("Microsoft.Outlook.Explorer");
            Console.WriteLine(xml);
            XElement customUI = XElement.Parse(xml);
            Call(ribbon, (string)customUI.Attribute("onLoad"), new RibbonUI());

            Control explorerControl = new Control(new Explorer());
            Control mailControl = new Control(new Inspector(new MailItem()));
            foreach (Control control in new[] { explorerControl, mailControl })
            {
                Console.WriteLine();
                Console.WriteLine("== " + control.Context.GetType().Name);
                foreach (XElement element in customUI.Descendants().Where(e => e.Attribute("id") != null))
                {
                    foreach (XAttribute callback in element.Attributes().Where(a => a.Name.LocalName.StartsWith("get")))
                    {
                        string name = element.Attribute("id").Value + "." + callback.Name.LocalName;
                        if (callback.Name.LocalName == "getItemLabel")
                        {
                            int count = (int)Call(ribbon, (string)element.Attribute("getItemCount"), control);
                            for (int index = 0; index < count; index++)
                            {
                                Print(name + "(" + index + ")", Call(ribbon, callback.Value, control, index));
                            }
                        }
                        else
                        {
                            Print(name, Call(ribbon, callback.Value, control));
                        }
                    }
                }
            }

            XElement dropDown = customUI.Descendants().Single(e => (string)e.Attribute("id") == "dropdownAccount");
            Console.WriteLine();
            Console.WriteLine("== choosing the second account");
            Call(ribbon, (string)dropDown.Attribute("onAction"), explorerControl, "item1", 1);
            int selected = (int)Call(ribbon, (string)dropDown.Attribute("getSelectedItemIndex"), explorerControl);
            Print("dropdownAccount.getSelectedItemIndex", selected);
            Print("selected account", Call(ribbon, (string)dropDown.Attribute("getItemLabel"), explorerControl, selected));
        }

        private static object Call(object ribbon, string callback, params object[] arguments)
        {
            return ribbon.GetType().GetMethod(callback, BindingFlags.Public | BindingFlags.Instance).Invoke(ribbon, arguments);
        }

        private static void Print(string name, object result)
        {
            System.Drawing.Image image = result as System.Drawing.Image;
            Console.WriteLine(name + ": " + (image != null ? "image " + image.Width + "x" + image.Height : result));
        }

        /// <summary>
        /// Hands Outlook to the addin.
        /// </summary>
        private class Host : IServiceProvider
        {
            private readonly Application _outlook;

            public Host(Application outlook)
            {
                _outlook = outlook;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(Application) ? _outlook : null;
            }
        }

        private class RibbonUI : IRibbonUI
        {
            public void InvalidateControl(string ControlID)
            {
                Console.WriteLine("invalidated: " + ControlID);
            }
        }

        private class Control : IRibbonControl
        {
            public Control(object context)
            {
                Context = context;
            }

            public object Context { get; }
        }
    }
}
