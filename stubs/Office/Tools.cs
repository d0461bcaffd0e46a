// Stand-in for the VSTO runtime (Microsoft.Office.Tools), which loads add-ins into Office and
// can't run here. Only the members the add-in calls, plus Load, which plays the runtime's part
// for a host: on Windows the VSTO runtime replaces it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// Creates the runtime's objects for an add-in.
    /// </summary>
    public class Factory
    {
        public RibbonFactory GetRibbonFactory()
        {
            return new RibbonFactory();
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    /// <summary>
    /// The designer ribbons of an add-in; none are designed here, so every collection is empty.
    /// </summary>
    public class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        public RibbonCollectionBase(RibbonFactory factory)
        {
            _factory = factory;
        }

        protected T GetRibbonContextCollection<T>(object window) where T : RibbonCollectionBase
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return (T)Activator.CreateInstance(typeof(T), flags, null, new object[] { _factory }, null);
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>
    /// Creates the runtime's objects for an Outlook add-in.
    /// </summary>
    public class Factory : Microsoft.Office.Tools.Factory
    {
    }

    public interface IFormRegion
    {
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list) : base(list)
        {
        }
    }

    /// <summary>
    /// Base of an Outlook add-in's entry class.
    /// </summary>
    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;

        /// <summary>
        /// Returns the host's object of the given type, such as Outlook's Application.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)_serviceProvider.GetService(type);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        /// <summary>
        /// What the runtime does when Office loads the add-in: initializes it, asks for its ribbon
        /// and starts it. Returns the ribbon.
        /// </summary>
        public IRibbonExtensibility Load()
        {
            Initialize();
            IRibbonExtensibility ribbon = CreateRibbonExtensibilityObject();
            FinishInitialization();
            return ribbon;
        }
    }
}
