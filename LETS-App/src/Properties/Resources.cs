/*
 * Loads the two icons from manifest resources by their exact resource names. Each property read
 * builds a new Icon from a fresh stream.
 */
using System.Drawing;
using System.Reflection;

namespace LETSApp.Properties
{
    /// <summary>
    /// 埋め込みリソース（アイコン）。IconDefault.ico と IconNotified.ico は無地の仮アイコン。
    /// </summary>
    internal class Resources
    {
        internal static Icon IconDefault
        {
            get { return getIcon("IconDefault.ico"); }
        }

        internal static Icon IconNotified
        {
            get { return getIcon("IconNotified.ico"); }
        }

        private static Icon getIcon(string name)
        {
            // GetManifestResourceStream returns null for an unknown name, and the Icon constructor
            // then throws.
            return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
        }
    }
}
