/*
 * Loads the structural connection palette once and answers lookups on it. A single instance is
 * created by the static field initializer: the constructor reads the BinPath setting and this
 * assembly's folder, then InitConnectionTypes deserializes SteelConnectionsData.xml from the
 * DataPath setting, marks which items have a code-check engine and indexes the items by Command.
 * Lookups go through that dictionary, by Command or by TypeId. Images are read from embedded
 * resources of the DLLs named in the palette data, and loaded assemblies are cached in
 * _resourceAssemblies. PaletteData, PaletteCategory and PaletteItem are the shapes the data file
 * is deserialized into.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.AdvanceSteel.ASSettings;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using System.Linq;
using System.Data;

namespace RvtDwgAddon
{
   internal class ConnectionTypesContainer
   {
      protected ConnectionTypesContainer()
      {
         _paletteItems = new Dictionary<string, PaletteItem>();
         _resourceAssemblies = new Dictionary<string, Assembly>();
         _resourceDLL = string.Empty;
         _previewResourceDll = string.Empty;
         // BinPath is the first folder searched for resource DLLs, and _currentAssemblyDirectory
         // is the fallback in GetResourceAssembly.
         _binPath = ASSettingsHandler.Instance.GetValue(ASSettingsUtils.ASSettingsPath_MachineEnvironment, "BinPath", "").ToString();
         _currentAssemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
         // Must run after the dictionaries and defaults are set, because it fills _paletteItems
         // and replaces the empty resource DLL names.
         InitConnectionTypes();
      }

      internal static ConnectionTypesContainer Instance
      {
         get { return _instance; }
      }

      internal string ResourceDLL
      {
         get { return _resourceDLL; }
      }

      internal string PreviewResourceDll
      {
         get { return _previewResourceDll; }
      }

      internal Dictionary<string, PaletteItem> StructuralConnectionTypes
      {
         get { return _paletteItems; }
      }

      internal PaletteItem GetConnectionByType(Guid connTypeGuid)
      {
         // Scans every item, since the dictionary is keyed by Command and not by TypeId.
         var paletteItems = from item in _paletteItems where item.Value.TypeId == connTypeGuid select item.Value;

         // filter for unique types, e.g. to support backward compatibility where we had China and China(cn) connections with the same guid
         if (paletteItems.Count() != 1)
         {
            // Zero matches and several items sharing the guid both give null.
            return null;
         }

         PaletteItem pi = paletteItems.ElementAt(0);
         return pi;
      }

      internal PaletteItem GetStructuralConnectionData(string connectionRunName)
      {
         PaletteItem concreteCon = null;
         // The key is lowercased, but the dictionary holds Command as read, with the default
         // case-sensitive comparer. When no all-lowercase Command matches, the keys are compared
         // ignoring case.
         if (!_paletteItems.TryGetValue(connectionRunName.ToLower(), out concreteCon))
            concreteCon = _paletteItems.FirstOrDefault(x => string.Equals(x.Key, connectionRunName, StringComparison.OrdinalIgnoreCase)).Value;

         // Null when neither lookup matches, because FirstOrDefault yields a default pair whose
         // Value is null.
         return concreteCon;
      }

      internal BitmapImage GetImage(PaletteItem item)
      {
         // Uses only the first entry of Images, decoded to 25 pixels high, so the list must not be
         // empty.
         return GetImage(item.Images[0], _resourceDLL, 25);
      }

      internal BitmapImage GetPreviewImage(PaletteItem item)
      {
         // Works like GetImage, but with the first preview image, the preview DLL list and a 200
         // pixel height.
         return GetImage(item.PreviewImages[0], _previewResourceDll, 200);
      }

      private BitmapImage GetImage( string image, string resourceDllName, int maxHeight )
      {
         BitmapImage bmpImg = null;

         // The DLL setting may name several assemblies separated by commas or spaces, so "A.dll,
         // B.dll" gives two; they are tried in order until one yields an image.
         string[] resourceDlls = resourceDllName.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
         foreach (string resourceDll in resourceDlls)
         {
            try
            {
               if (!string.IsNullOrEmpty(resourceDll))
               {
                  Assembly assembly = GetResourceAssembly(resourceDll);
                  if (assembly != null)
                  {
                     string scopeName = assembly.ManifestModule.ScopeName;
                     // Drops the last four characters of the module file name, so "Icons.dll"
                     // becomes "Icons", which is used as the resource name prefix.
                     string moduleName = scopeName.Substring(0, scopeName.Length - 4);

                     // For image "bolt.png" in Icons.dll the first name tried is "Icons.bolt.png",
                     // and the fallback below is "Icons.Resources.bolt.png".
                     string resourceName = moduleName + "." + image;
                     Stream imageStream = assembly.GetManifestResourceStream(resourceName);
                     if (imageStream == null) // try to get images from a different subfolder, e.g. Resources
                     {
                        resourceName = moduleName + ".Resources." + image;
                        imageStream = assembly.GetManifestResourceStream(resourceName);
                     }

                     if (imageStream != null)
                     {
                        bmpImg = new BitmapImage();
                        bmpImg.BeginInit();
                        bmpImg.StreamSource = imageStream;
                        // Only the height is set, so WPF scales the width to keep the aspect
                        // ratio.
                        bmpImg.DecodePixelHeight = maxHeight;
                        bmpImg.EndInit();
                     }
                  }
               }
            }
            catch (Exception)
            {
            }

            // An exception for one DLL is swallowed with bmpImg still null, and the loop moves on;
            // null is returned when no DLL yields the image.
            if (null != bmpImg)
               break;
         }

         return bmpImg;
      }

      private Assembly GetResourceAssembly(string resourceDllName)
      {
         Assembly assembly = null;
         try
         {
            // A cached assembly is returned without touching the disk, and an empty name returns
            // null.
            if (!(string.IsNullOrEmpty(resourceDllName)) && !(_resourceAssemblies.TryGetValue(resourceDllName, out assembly)))
            {
               string binPath = Path.Combine(_binPath, resourceDllName);
               if (File.Exists(binPath))
               {
                  // BinPath is searched before this assembly's own folder.
                  assembly = Assembly.LoadFile(binPath);
               }

               if ( assembly == null )
               {
                  binPath = Path.Combine(_currentAssemblyDirectory, resourceDllName);
                  if (File.Exists(binPath))
                  {
                     assembly = Assembly.LoadFile(binPath);
                  }
               }

               if (assembly != null)
               {
                  // Only loaded assemblies are cached, so a name found in neither folder is
                  // searched for again on each call.
                  _resourceAssemblies.Add(resourceDllName, assembly);
               }
            }
         }
         catch (Exception)
         {
         }

         return assembly;
      }

      private void InitConnectionTypes()
      {
         SteelDwgServices steelServices = SteelDwgServices.Instance;

         // The path is built from the DataPath setting; a null result from Deserialize leaves the
         // palette empty.
         string dataPath = ASSettingsHandler.Instance.GetValue(ASSettingsUtils.ASSettingsPath_MachineEnvironment, "DataPath", "").ToString() + Path.DirectorySeparatorChar + "SteelConnectionsData.xml";
         PaletteData paletteData = HelperMethods.Deserialize<PaletteData>(dataPath);
         if (paletteData != null)
         {
            _resourceDLL = paletteData.ResourceDll;
            _previewResourceDll = paletteData.PreviewResourceDll;
            // Items are loaded only when the NSAModule table can be read; a null table means no
            // items are added at all.
            DataTable dt = AstorJointsCalculation.Instance.ReadTable("NSAModule");
            if (dt != null)
            {
               var enumerableDataTable = dt.AsEnumerable();
               foreach (PaletteCategory paletteCategory in paletteData.Categories)
               {
                  foreach (PaletteItem pi in paletteCategory.Items)
                  {
                     // True when any table row's JointInternalName equals the item's Command,
                     // ignoring case.
                     pi.HasCodeCheckEngine = enumerableDataTable.Any(x => x.Field<string>("JointInternalName").ToLowerInvariant().Equals(pi.Command.ToLowerInvariant()));
                     // The category name and image are copied onto each item so an item found by
                     // lookup carries them.
                     pi.CategoryName = paletteCategory.Name;
                     pi.CategoryImage = paletteCategory.Image;
                     // Keyed by Command exactly as read; Dictionary.Add throws on a duplicate
                     // Command, and that would fail construction of the instance.
                     _paletteItems.Add(pi.Command, pi);
                  }
               }
            }
         }
      }

      private static ConnectionTypesContainer _instance = new ConnectionTypesContainer();
      private Dictionary<string, PaletteItem> _paletteItems;
      private Dictionary<string, Assembly> _resourceAssemblies;
      private string _resourceDLL, _previewResourceDll, _binPath, _currentAssemblyDirectory;
   }

   public class PaletteData
   {
      public PaletteData()
      {
         ResourceDll = string.Empty;
         PreviewResourceDll = string.Empty;
         Categories = new List<PaletteCategory>();
      }

      /// <summary>
      /// Initialize with another palette data
      /// </summary>
      public void SetFrom( PaletteData pd )
      {
         ResourceDll = pd.ResourceDll;
         PreviewResourceDll = pd.PreviewResourceDll;
         // pd and this object then share the same Categories list object, not a copy.
         Categories = pd.Categories;
      }

      public string ResourceDll { get; set; }
      public string PreviewResourceDll { get; set; }
      public List<PaletteCategory> Categories { get; set; }
   }
   /// <summary>
   /// An individual item displayed on the structural connection palette.
   /// </summary>
   public class PaletteItem
   {
      public PaletteItem()
      {
         Description = string.Empty;
         Command = string.Empty;
         CategoryName = string.Empty;
         CategoryImage = string.Empty;
         Images = new List<string>();
         PreviewImages = new List<string>();
         PreviewText = string.Empty;
         TypeId = Guid.Empty;
         HasCodeCheckEngine = false;
         RvtObjectStyle = string.Empty;
      }
      public string Description { get; set; }
      public string Command { get; set; }
      public string PreviewText { get; set; }
      public List<string> Images { get; set; }
      public List<string> PreviewImages { get; set; }
      public Guid TypeId { get; set; }
      public string CategoryName { get; set; }
      public string CategoryImage { get; set; }
      public bool HasCodeCheckEngine { get; set; }
      public string RvtObjectStyle { get; set; }

      public Autodesk.Revit.DB.BuiltInCategory GetRvtCategory()
      {
         Autodesk.Revit.DB.BuiltInCategory revitCat = Autodesk.Revit.DB.BuiltInCategory.OST_StructConnections; // default category
         // An empty style keeps the default; otherwise the string must be a BuiltInCategory member
         // name or numeric value.
         if (string.IsNullOrEmpty(RvtObjectStyle))
         {
            revitCat = Autodesk.Revit.DB.BuiltInCategory.OST_StructConnections;
         }
         else
         {
            try
            {
               revitCat = (Autodesk.Revit.DB.BuiltInCategory)Enum.Parse(typeof(Autodesk.Revit.DB.BuiltInCategory), RvtObjectStyle);
            }
            catch (Exception ex)
            {
               // When parsing fails, the assert fires and the default OST_StructConnections is
               // returned.
               SCAssert.Assert(false, ex.Message);
            }
         }

         return revitCat;
      }
   }

   public class PaletteCategory
   {
      public PaletteCategory()
      {
         Items = new List<PaletteItem>();
         Name = string.Empty;
         Image = string.Empty;
         RvtObjectStyle = string.Empty;
      }

      public List<PaletteItem> Items { get; set; }
      public string Name { get; set; }
      public string Image { get; set; }

      public string RvtObjectStyle { get; set; }
   }
}
