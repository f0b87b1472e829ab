/*
 * A process-wide singleton, created by the static initializer and reached through LifeSignManager,
 * that records the time of the last Mark call and its operation text.
 */
using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;

namespace Autodesk.AdvanceSteel.Utils
{
	public class LifeSign
	{
		private string m_strActivity;

		/// <summary>
		/// Holds a boxed DateTime.
		/// </summary>
		private ValueType m_Time;

		private int m_nTimeOut;

		private static LifeSign m_Instance = new LifeSign();

		protected LifeSign()
		{
            this.m_nTimeOut = 30;
			DateTime now = DateTime.Now;
			this.m_Time = now;
		}

		/// <summary>
		/// Each call overwrites both the time and the text, so only the latest mark is kept.
		/// </summary>
		public void Mark(string currentOperation)
		{
			DateTime now = DateTime.Now;
			this.m_Time = now;
			this.m_strActivity = currentOperation;
		}

		public static LifeSign LifeSignManager()
		{
			return LifeSign.m_Instance;
		}
	}
}
