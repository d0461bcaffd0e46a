using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Xunit;

namespace MeldaLin.Tests
{
    public class StartTests
    {
        [Fact]
        public void OutlookLoadsTheAddInAndEveryCallbackOfItsRibbonExists()
        {
            // The add-in is loaded by name; throwOnError makes a missing assembly fail here
            // instead of as a null later.
            Type addInType = Type.GetType("MeldaLin.ThisAddIn, MeldaLin", true);
            OutlookAddInBase addIn = (OutlookAddInBase)Activator.CreateInstance(addInType, new Factory(), new TestHost());

            Ribbon ribbon = Assert.IsType<Ribbon>(addIn.Load());

            Assert.Same(addIn, Globals.ThisAddIn);
            Assert.NotNull(Globals.ThisAddIn.Application);
            Assert.NotNull(Globals.ThisAddIn.Dispatcher);
            Assert.NotNull(ribbon.MainViewModel);
            XElement customUI = XElement.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            // Every attribute named on… or get… is a callback, so its value must name a method of
            // Ribbon.
            var callbacks = customUI.DescendantsAndSelf().Attributes().Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")).ToList();
            Assert.NotEmpty(callbacks);
            foreach (XAttribute callback in callbacks)
            {
                // Callbacks take the control alone, except onLoad, getItemLabel with an index, and
                // a drop-down's onAction with the selected id and index.
                Type[] parameters = { typeof(IRibbonControl) };
                if (callback.Name.LocalName == "onLoad")
                {
                    parameters = new[] { typeof(IRibbonUI) };
                }
                else if (callback.Name.LocalName == "getItemLabel")
                {
                    parameters = new[] { typeof(IRibbonControl), typeof(int) };
                }
                else if (callback.Parent.Name.LocalName == "dropDown" && callback.Name.LocalName == "onAction")
                {
                    parameters = new[] { typeof(IRibbonControl), typeof(string), typeof(int) };
                }
                Assert.True(typeof(Ribbon).GetMethod(callback.Value, parameters) != null, callback.Value);
            }
        }

        [Fact]
        public void SendFileIsVisibleInMailInspectorsOnly()
        {
            Ribbon ribbon = new Ribbon(null);

            // An explorer or a non-mail item must hide the button.
            Assert.False(ribbon.GetVisibleMail(new TestHost(new Explorer())));
            Assert.False(ribbon.GetVisibleMail(new TestHost(new Inspector(new object()))));
            Assert.True(ribbon.GetVisibleMail(new TestHost(new Inspector(new MailItem()))));
        }
    }
}
