// Stand-in for System.Web.Optimization's bundle registration: it collects the bundles and their
// files, checking the files exist where asked. Nothing in DataAPI renders a bundle, so nothing
// here serves one.
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    /// <summary>
    /// A transform applied to a bundle's joined files.
    /// </summary>
    public interface IBundleTransform
    {
    }

    /// <summary>
    /// Leaves the files as they are.
    /// </summary>
    public class NoTransform : IBundleTransform
    {
    }

    /// <summary>
    /// Files joined under one virtual path, in the order added.
    /// </summary>
    public class Bundle
    {
        private readonly List<string> files = new List<string>();

        /// <summary>
        /// A bundle served at virtualPath.
        /// </summary>
        public Bundle(string virtualPath, params IBundleTransform[] transforms)
        {
        }

        /// <summary>
        /// Adds a file by its virtual path.
        /// </summary>
        /// <exception cref="FileNotFoundException">The file is missing and throwIfNotExist is set</exception>
        public Bundle AddFile(string virtualPath, bool throwIfNotExist)
        {
            if (throwIfNotExist && !File.Exists(HostingEnvironment.MapPath(virtualPath)))
            {
                throw new FileNotFoundException("Bundle file not found", virtualPath);
            }
            files.Add(virtualPath);
            return this;
        }
    }

    /// <summary>
    /// The application's bundles.
    /// </summary>
    public class BundleCollection
    {
        private readonly List<Bundle> bundles = new List<Bundle>();

        /// <summary>
        /// Adds a bundle.
        /// </summary>
        public void Add(Bundle bundle)
        {
            bundles.Add(bundle);
        }

        /// <summary>
        /// Adds the template's script bundle, ~/Scripts/js, of the .js files in ~/Scripts.
        /// </summary>
        public void RegisterTemplateBundles()
        {
            Bundle js = new Bundle("~/Scripts/js");
            foreach (string file in Directory.GetFiles(HostingEnvironment.MapPath("~/Scripts"), "*.js"))
            {
                js.AddFile("~/Scripts/" + Path.GetFileName(file), false);
            }
            Add(js);
        }
    }

    /// <summary>
    /// Holds the application's bundles.
    /// </summary>
    public static class BundleTable
    {
        /// <summary>
        /// The one collection the application registers into.
        /// </summary>
        public static readonly BundleCollection Bundles = new BundleCollection();
    }
}
