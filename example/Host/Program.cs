// The example host: does the host's part for the add-ins (start-up, typed commands, external events when idle, shutdown).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Host
{
    /// <summary>
    /// Drives the add-ins from a console. It starts them, then reads one command per line from
    /// standard input and runs it through Run. After each command it lets queued external events
    /// and idle handling run. It shuts the add-ins down at the end of input or on quit.
    /// </summary>
    public static class Program
    {
        /// <summary>Arguments: [version [language]], e.g. 2022 German. Commands come from standard input.</summary>
        public static int Main(string[] args)
        {
            // With no arguments the host uses version "2022" and English_USA. The language name is
            // matched ignoring case, and an unknown name makes Enum.Parse throw before any add-in
            // starts.
            var version = args.Length > 0 ? args[0] : "2022";
            var language = args.Length > 1 ? (LanguageType)Enum.Parse(typeof(LanguageType), args[1], true) : LanguageType.English_USA;
            // UI add-ins get the UIControlledApplication built on this application. DB add-ins get
            // application.ControlledApplication, so both kinds see the same underlying
            // application.
            var application = new UIApplication(new ControlledApplication(version, language));
            var controlled = new UIControlledApplication(application);

            // As the host does after reading the add-ins' manifests.
            var addIns = new List<IExternalApplication> { new Revit.Plugin.Startup() };
            // UI add-ins start before the DB add-in, and at shutdown the same order is kept, not
            // reversed. Each OnStartup result is only printed, and the host goes on whatever it
            // returns.
            foreach (var addIn in addIns)
            {
                Console.WriteLine($"[host] {addIn.GetType().FullName}.OnStartup: {addIn.OnStartup(controlled)}");
            }
            var dbAddIns = new List<IExternalDBApplication> { new RvtDwgAddon.Main() };
            foreach (var addIn in dbAddIns)
            {
                Console.WriteLine($"[host] {addIn.GetType().FullName}.OnStartup: {addIn.OnStartup(application.ControlledApplication)}");
            }
            // The ribbon is printed once, after every add-in has started, so it shows what their
            // start-up added.
            PrintRibbon(application);

            string line;
            // ReadLine returns null at the end of input, which ends the loop just as quit does.
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines, and lines whose first word starts with #, are skipped without being
                // echoed.
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                // Commands are matched in lower case, so "Quit" and "LIST" work too.
                var command = words[0].ToLowerInvariant();
                // The trimmed line starts with words[0], so rest is everything after the command
                // word, with inner spacing kept. For example, "  open my model.rvt " gives command
                // "open" and rest "my model.rvt".
                var rest = line.Trim().Substring(words[0].Length).Trim();
                // quit leaves before the echo and before pending external events run, so events
                // queued by the previous command still ran after it.
                if (command == "quit") break;

                Console.WriteLine("> " + line.Trim());
                // Any exception from a command is reported here and the loop continues. This
                // includes parse errors from int.Parse, Enum.Parse and Guid lookups, and missing
                // words, which surface as IndexOutOfRangeException.
                try
                {
                    Run(application, command, rest);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[host] {command} failed: {e.GetType().Name}: {e.Message}");
                }

                // Pending external events run, and then Idle, after every command, even one that
                // failed. The separate try keeps an event's failure apart from the command's own
                // report.
                try
                {
                    application.RunPendingExternalEvents();
                    application.Idle();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[host] an external event failed: {e.GetType().Name}: {e.Message}");
                }
            }

            foreach (var addIn in addIns)
            {
                Console.WriteLine($"[host] {addIn.GetType().FullName}.OnShutdown: {addIn.OnShutdown(controlled)}");
            }
            foreach (var addIn in dbAddIns)
            {
                Console.WriteLine($"[host] {addIn.GetType().FullName}.OnShutdown: {addIn.OnShutdown(application.ControlledApplication)}");
            }
            return 0;
        }

        /// <summary>
        /// document starts as the UI document that is active when Run begins. Only new, open and
        /// openlocal reassign it, and they do so just to print what they made. Every other command
        /// works on the starting value.
        /// </summary>
        private static void Run(UIApplication application, string command, string rest)
        {
            var document = application.ActiveUIDocument;
            switch (command)
            {
                case "new":
                    document = application.NewDocument();
                    Console.WriteLine("[host] new document");
                    break;
                case "open":
                    document = application.OpenDocument(rest);
                    Console.WriteLine($"[host] opened {document.Document.PathName}: {document.Document.Elements.Count()} elements");
                    break;
                case "save":
                    // ActiveDocument is called here only as a guard: it throws when no document is
                    // open, before the application is asked to save.
                    ActiveDocument(document);
                    // rest is passed as it is, so a bare "save" passes an empty string.
                    application.SaveActiveDocument(rest);
                    Console.WriteLine($"[host] saved {document.Document.PathName}");
                    break;
                case "close":
                    ActiveDocument(document);
                    application.CloseDocument();
                    Console.WriteLine("[host] closed");
                    break;
                case "sync":
                    ActiveDocument(document);
                    application.SynchronizeWithCentral();
                    Console.WriteLine("[host] synchronized with central");
                    break;
                case "undo":
                    ActiveDocument(document);
                    Console.WriteLine($"[host] undo: {application.Undo()}");
                    break;
                case "redo":
                    ActiveDocument(document);
                    Console.WriteLine($"[host] redo: {application.Redo()}");
                    break;
                case "copy":
                    // The guard runs before the transaction is built. If CopyElements throws, the
                    // using block disposes the started transaction without Commit.
                    using (var transaction = new Transaction(ActiveDocument(document), "Copy"))
                    {
                        transaction.Start();
                        // The translation is XYZ.Zero, so each copy lies exactly on its original.
                        var copies = ElementTransformUtils.CopyElements(document.Document, Ids(rest), XYZ.Zero);
                        transaction.Commit();
                        Console.WriteLine($"[host] copied as {string.Join(" ", copies)}");
                    }
                    break;
                case "list":
                    foreach (var element in ActiveDocument(document).Elements)
                    {
                        // Point-located elements show their point and their rotation in invariant
                        // culture. Curve-located elements show both end points, and other elements
                        // show no location.
                        var location = element.Location is LocationPoint point ? $" at {point.Point} rotated {point.Rotation.ToString(CultureInfo.InvariantCulture)}"
                            : element.Location is LocationCurve curve ? $" from {curve.Curve.GetEndPoint(0)} to {curve.Curve.GetEndPoint(1)}" : string.Empty;
                        // Each parameter value goes through Shortened, so stored model data cannot
                        // flood the listing.
                        var parameters = string.Join(", ", element.Parameters.Select(p => $"{p.Definition.Name}={Shortened(p.AsValueString())}"));
                        Console.WriteLine($"  {element.Id} {element.GetType().Name} {element.Category?.Name} '{element.Name}'{location} {parameters}");
                    }
                    break;
                case "select":
                    // Ids are parsed before the document check, so a bad id reports a
                    // FormatException even when no document is open.
                    var ids = Ids(rest);
                    ActiveDocument(document);
                    document.Selection.SetElementIds(ids);
                    Console.WriteLine($"[host] selected {ids.Count} elements");
                    break;
                case "connections":
                    ActiveDocument(document);
                    // With no argument, InvalidElementId is passed. Otherwise the single id given
                    // is passed.
                    foreach (var type in application.GetConnectionTypes(rest.Length > 0 ? new ElementId(int.Parse(rest)) : ElementId.InvalidElementId))
                    {
                        Console.WriteLine($"  {type.ConnectionTypeGuid} '{type.Name}' ({type.ConnectionGroup}) {type.Description}; code checking: {type.CodeChecking}");
                    }
                    break;
                case "fabricate":
                    ActiveDocument(document);
                    Console.WriteLine($"[host] with steel: {string.Join(" ", application.Fabricate(Ids(rest)))}");
                    break;
                case "sketch":
                    // Sketch reads words[0] to words[2] unchecked, so fewer than three words end
                    // in IndexOutOfRangeException, which Main reports.
                    Sketch(application, rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "connect":
                    // The split stops at two parts, so the ids after the type may be separated by
                    // spaces or commas. For example, "BasePlate 12 13" gives "BasePlate" and "12
                    // 13".
                    var connectWords = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // Unlike the commands above, this one and those below it do not call
                    // ActiveDocument first.
                    var connection = application.Connect(ConnectionType(application, connectWords[0]), Ids(connectWords[1]));
                    Console.WriteLine($"[host] connection {connection.Id}, steel {SteelElementProperties.GetExternalId(connection.Document, connection.Id)}");
                    break;
                case "retype":
                    var retypeWords = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // The word "none" passes a null type.
                    var newType = retypeWords[1] == "none" ? (Guid?)null : ConnectionType(application, retypeWords[1]);
                    Console.WriteLine($"[host] retyped: {application.ChangeConnectionType(new ElementId(int.Parse(retypeWords[0])), newType)}");
                    break;
                case "override":
                    var overrideWords = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Only the exact word "on" gives true. Any other word, including "ON", gives
                    // false.
                    Console.WriteLine($"[host] override: {application.OverrideConnectionTypeParameters(new ElementId(int.Parse(overrideWords[0])), overrideWords[1] == "on")}");
                    break;
                case "set":
                    // The split stops at three parts, so the value may contain spaces. The
                    // parameter name is matched case-sensitively, because Enum.Parse is called
                    // without ignoreCase.
                    var setWords = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    var parameter = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), setWords[1]);
                    Console.WriteLine($"[host] set: {application.SetSteelParameter(new ElementId(int.Parse(setWords[0])), parameter, setWords[2])}");
                    break;
                case "show":
                    // A missing element becomes an ArgumentException through the throw expression,
                    // not a null passed to Show.
                    Show(application, ActiveDocument(document).GetElement(new ElementId(int.Parse(rest))) ?? throw new ArgumentException($"No element {rest}."));
                    break;
                case "delete":
                    Console.WriteLine($"[host] deleted {string.Join(" ", application.DeleteElements(Ids(rest)))}");
                    break;
                case "workshare":
                    application.MakeCentral();
                    Console.WriteLine("[host] the document is workshared; save it as the central model");
                    break;
                case "openlocal":
                    var paths = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    document = application.OpenLocal(paths[0], paths[1]);
                    Console.WriteLine($"[host] opened the local copy {document.Document.PathName}: {document.Document.Elements.Count()} elements");
                    break;
                case "journal":
                    // Only lines added since the last journal command are shown. _journalRead
                    // remembers how many lines have already been printed.
                    var journal = application.ControlledApplication.JournalLines;
                    foreach (var comment in journal.Skip(_journalRead))
                    {
                        Console.WriteLine("  " + comment);
                    }
                    _journalRead = journal.Count;
                    break;
                case "click":
                    // The ribbon is printed again after the button press, since pressing a button
                    // may enable, disable or add items.
                    var result = application.PressButton(rest, out var message);
                    Console.WriteLine($"[host] {rest}: {result}" + (string.IsNullOrEmpty(message) ? string.Empty : " - " + message));
                    PrintRibbon(application);
                    break;
                default:
                    // Any unknown word, including "help", lists the commands.
                    Console.WriteLine("[host] commands: new, open FILE, save [FILE], close, sync, undo, redo, copy ID..., list, select ID..., connections [ID], click BUTTON, "
                        + "fabricate ID..., sketch KIND new|ID PARENTS|- x,y,z ..., connect TYPE ID..., retype ID TYPE|none, override ID on|off, set ID PARAMETER VALUE, show ID, delete ID..., workshare, openlocal CENTRAL LOCAL, journal, quit");
                    break;
            }
        }

        /// <summary>How many of the journal's lines `journal` has shown.</summary>
        private static int _journalRead;

        /// <summary>A long value (stored model data) as its start and its length.</summary>
        private static string Shortened(string value) => value.Length <= 60 ? value : $"{value.Substring(0, 20)}... ({value.Length} characters)";

        /// <summary>
        /// Ids may be separated by spaces, commas or both: "12,13 14" gives 12, 13 and 14. Empty
        /// text gives an empty list, and a non-numeric id throws FormatException.
        /// </summary>
        private static List<ElementId> Ids(string text) =>
            text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s))).ToList();

        /// <summary>The kinds of steel element a user sketches, by the word the sketch command takes.</summary>
        private static readonly Dictionary<string, GeomObjectType> SketchKinds = new Dictionary<string, GeomObjectType>
        {
            ["plate"] = GeomObjectType.GEOM_BODY, ["hole"] = GeomObjectType.GEOM_NOTCH, ["contour"] = GeomObjectType.GEOM_PROFILE,
            ["notch"] = GeomObjectType.GEOM_MULTI_NOTCH, ["bolt"] = GeomObjectType.GEOM_PARAMETRIC, ["anchor"] = GeomObjectType.GEOM_ANCHORPATTERN,
            ["stud"] = GeomObjectType.GEOM_SHEARSTUD,
        };

        /// <summary>
        /// sketch KIND new|ID PARENTS|- x,y,z ...: the outline's points in feet, the parents' ids separated by commas;
        /// a point written ~x,y,z is the middle of an arc from the point before it to the one after it.
        /// </summary>
        private static void Sketch(UIApplication application, string[] words)
        {
            // "new" passes a null element. Any other word must be the id of the element being
            // re-sketched.
            var element = words[1] == "new" ? null : new ElementId(int.Parse(words[1]));
            // "-" means no parents.
            var parents = words[2] == "-" ? new List<ElementId>() : Ids(words[2]);
            // The marks keep their ~ so that arc middles can be recognised later. Their points are
            // parsed with the ~ removed.
            var marks = words.Skip(3).ToList();
            // Each mark needs at least three comma-separated numbers in invariant culture. Extra
            // numbers are ignored, and fewer throw IndexOutOfRangeException.
            var points = marks.Select(w => w.TrimStart('~').Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).Select(v => new XYZ(v[0], v[1], v[2])).ToList();
            var outline = new List<Curve>();
            // The outline is closed: the last point joins back to the first through the modulo. A
            // single point gives no curves.
            for (int i = 0; i < points.Count && points.Count > 1; i++)
            {
                // For example, take the marks "0,0,0 ~1,1,0 2,0,0". At i=0 the next mark is ~, so
                // an arc is made from points[0] to points[2] through points[1]. At i=1 the mark is
                // an arc middle and is skipped. At i=2, next wraps to 0, giving a line from
                // (2,0,0) back to (0,0,0).
                int next = (i + 1) % points.Count;
                if (!marks[i].StartsWith("~"))
                    outline.Add(marks[next].StartsWith("~") ? (Curve)Arc.Create(points[i], points[(i + 2) % points.Count], points[next]) : Line.CreateBound(points[i], points[next]));
            }
            // An unknown KIND throws KeyNotFoundException from the SketchKinds lookup before
            // Sketch is called.
            var sketched = application.Sketch(SketchKinds[words[0]], element, parents, outline, out int key);
            // The three results are printed differently. Null means nothing was made.
            // InvalidElementId means the shape was added to the parents as a subelement,
            // identified by key. Any other id is a new element, whose steel id is printed.
            if (sketched == null)
                Console.WriteLine($"[host] the {words[0]} was not made");
            else if (sketched == ElementId.InvalidElementId)
                Console.WriteLine($"[host] {words[0]} made on {words[2]}, subelement {key}");
            else
                Console.WriteLine($"[host] {words[0]} {sketched}, steel {SteelElementProperties.GetExternalId(application.ActiveUIDocument.Document, sketched)}");
        }

        /// <summary>A connection type of the provider's list by its id, or by its name written without spaces.</summary>
        private static Guid ConnectionType(UIApplication application, string text)
        {
            // Text that parses as a Guid is returned as it is, without checking it against the
            // provider's list.
            if (Guid.TryParse(text, out var guid))
                return guid;
            // Names are compared with their spaces removed and ignoring case, and the first match
            // wins. For example, "baseplate" matches "Base Plate".
            var type = application.GetConnectionTypes(ElementId.InvalidElementId).FirstOrDefault(t => string.Equals(t.Name?.Replace(" ", string.Empty), text, StringComparison.OrdinalIgnoreCase));
            return type?.ConnectionTypeGuid ?? throw new ArgumentException($"No connection type {text}.");
        }

        /// <summary>The element's graphics at each detail level, its steel parameters, and a connection's code-check status.</summary>
        private static void Show(UIApplication application, Element element)
        {
            Console.WriteLine($"  {element.Id} {element.GetType().Name} {element.Category?.Name} '{element.Name}', steel {SteelElementProperties.GetExternalId(element.Document, element.Id)}");
            foreach (var level in new[] { ViewDetailLevel.Coarse, ViewDetailLevel.Medium, ViewDetailLevel.Fine })
            {
                // Solids are shown by volume in cubic feet with up to six decimals. Other geometry
                // is shown only by its type name.
                var shapes = element.get_Geometry(new Options { DetailLevel = level })
                    .Select(g => g is Solid solid ? $"Solid {solid.Volume.ToString("0.######", CultureInfo.InvariantCulture)} ft3" : g.GetType().Name);
                Console.WriteLine($"  {level}: {string.Join(", ", shapes)}");
            }
            foreach (var parameter in application.GetSteelParameters(element.Id))
                Console.WriteLine($"  {parameter.Definition.Name} = {parameter.AsValueString()}");
            // The code-check status is asked for only for connection handlers. A null status
            // prints "unknown type".
            if (element is StructuralConnectionHandler)
                Console.WriteLine($"  code checking: {application.GetCodeCheckingStatus(element.Id)?.ToString() ?? "unknown type"}");
        }

        private static Document ActiveDocument(UIDocument document)
        {
            // A null UIDocument, or one without a Document, throws InvalidOperationException.
            // Callers therefore stop before touching the application.
            return document?.Document ?? throw new InvalidOperationException("No document is open.");
        }

        private static void PrintRibbon(UIApplication application)
        {
            foreach (var tab in application.GetRibbonTabNames())
            {
                Console.WriteLine($"[ribbon] tab '{tab}'");
                foreach (var panel in application.GetRibbonPanels(tab))
                {
                    // Disabled items are marked, so that a click's effect on the ribbon shows up
                    // in the reprint.
                    var items = panel.GetItems().Select(i => $"'{i.ItemText}'" + (i.Enabled ? string.Empty : " (disabled)"));
                    Console.WriteLine($"[ribbon]   panel '{panel.Name}': {string.Join(", ", items)}");
                }
            }
        }
    }
}
