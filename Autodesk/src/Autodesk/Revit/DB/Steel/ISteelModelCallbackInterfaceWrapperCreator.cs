/*
 * Registers one creator, keyed by the ISteelModelCallback type, in MapOfManagedWrapperCreators so
 * that objects implementing that interface get wrapped in ISteelModelCallbackManagedWrapper. The
 * registration exists only once create() has run.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.DB.Steel;

internal class ISteelModelCallbackInterfaceWrapperCreator : InterfaceManagedWrapperCreator
{
   private static ISteelModelCallbackInterfaceWrapperCreator s_managedWrapperCreator;

   public static void create()
   {
      s_managedWrapperCreator = new ISteelModelCallbackInterfaceWrapperCreator();
   }

   public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
   {
      // Any object that does not implement ISteelModelCallback, null included, yields null.
      return interfaceObject is ISteelModelCallback instance ? new ISteelModelCallbackManagedWrapper(instance) : null;
   }

   private ISteelModelCallbackInterfaceWrapperCreator()
   {
      MapOfManagedWrapperCreators.add(typeof(ISteelModelCallback), this);
   }
}
