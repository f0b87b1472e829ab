// Stand-in for the host's links: the user loads a linked model into the active document; the host opens the linked file, and the files that one links in turn (LinkedResourceOpening before each, LinkedResourceOpened after it), and adds the link's instance to the document. A link instance is named after its linked file (relative to the file that holds it).
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        /// <summary>The user loads the model of that file into the active document as a link; the link's instance.</summary>
        public RevitLinkInstance LoadLink(string path)
        {
            Document linked = OpenLink(path);
            RevitLinkInstance link = null;
            InTransaction("Load link", d => { link = d.AddElement(new RevitLinkInstance { Name = path, LinkDocument = linked }); return true; });
            return link;
        }

        /// <summary>Opens the file as a link, and the files it links.</summary>
        private Document OpenLink(string path)
        {
            ControlledApplication.RaiseLinkedResourceOpening(path);
            Document linked = Document.Load(path);
            linked.IsLinked = true;
            linked.Application = ControlledApplication;
            foreach (RevitLinkInstance nested in linked.Elements.OfType<RevitLinkInstance>())
                nested.LinkDocument = OpenLink(Path.Combine(Path.GetDirectoryName(linked.PathName), nested.Name));
            ControlledApplication.RaiseLinkedResourceOpened(linked);
            return linked;
        }
    }
}
