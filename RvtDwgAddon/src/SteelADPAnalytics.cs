/*
 * Sends Advance Steel-in-Revit usage attributes as analytics waypoint events through the Revit ADP
 * SDK, using one lazily created instance. CollectData wraps the given key/value pairs into a
 * product-scope Core event with a Component facet. It sends the event through the active add-in
 * id, or through the instance's own add-in id when none is active; any exception is written to the
 * journal and not rethrown.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
	internal class SteelADPAnalytics
	{
		static SteelADPAnalytics _instance;
		const string _SteelComponent = "Rvt.Steel";
		Autodesk.Revit.DB.AddInId _rvtAddinId;

		public static SteelADPAnalytics Instance
		{
			get
			{
				// Created on first access, without locking.
				if (_instance == null)
				{
					_instance = new SteelADPAnalytics();
				}
				return _instance;
			}
		}
		SteelADPAnalytics()
		{
			_rvtAddinId = new Autodesk.Revit.DB.AddInId(new Guid("00000000-0000-0000-0000-000000000000"));
		}

		/// <summary>
		/// Component attributes shall be provided a dictionary {Key, Value} with string key values true, false, integer or double numbers and custom strings
		/// </summary>
		public void CollectData(Dictionary<string, string> attributes) 
		{
			if (_rvtAddinId == null)
				return;

			try
			{
				//build analytic data
				var analyticsData = new Autodesk.ADPDesktopSDK.Facets.Core();

				analyticsData.Scope = Autodesk.ADPDesktopSDK.Facets.Core.ScopeEnum.product;
				analyticsData.Type = Autodesk.ADPDesktopSDK.Facets.Core.TypeEnum.waypoint;

				var steelRvtConn = analyticsData.Facet<Autodesk.ADPDesktopSDK.Facets.Component>();
				steelRvtConn.ComponentName = _SteelComponent;
				steelRvtConn.ComponentType = "waypoint";

				foreach (var attr in attributes)
				{
					string keyValue = "";
					// Keys get the "Rvt.Attr." prefix unless they already have it: "Count" becomes
					// "Rvt.Attr.Count", while "Rvt.Attr.Count" stays unchanged.
					if (attr.Key.StartsWith("Rvt.Attr."))
					{
						keyValue = attr.Key;
					}
					else
					{
						keyValue = "Rvt.Attr." + attr.Key;
					}
					steelRvtConn.SetComponentAttribute(keyValue, attr.Value);
				}

				// The active add-in id is preferred; the id built in the constructor is only the
				// fallback.
				if (ApplicationUtilities.App != null && ApplicationUtilities.App.ActiveAddInId != null)
				{
					ApplicationUtilities.App.ActiveAddInId.SendAdpData(analyticsData);
				}
				else
				{
					_rvtAddinId.SendAdpData(analyticsData);
				}
			}
			catch (Exception e)
			{
				ApplicationUtilities.WriteJournalComment(string.Format("Collect ADP analytical data failed: {0}", e.Message), true);
			}
		}
	}
}
