/*
 * Static helpers that lock, unlock, get and set the current native document. Each lock or unlock
 * call passes the document's native pointer, or zero when the document is null, and turns the
 * native int result into a bool in which any non-zero value means true.
 */
using System.Runtime.InteropServices;
namespace Autodesk.AdvanceSteel.DocumentManagement
{
	public class DocumentManager
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool LockCurrentDocument()
		{
			int num;
			if (0 != Module1.ecl(0L))
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			bool result = (byte)num != 0;
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool UnlockCurrentDocument()
		{
			int num;
			if (0 != Module1.ecj(0L))
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			bool result = (byte)num != 0;
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool LockDocument(Document doc)
		{
			int num;
			// A null Document passes zero, exactly as LockCurrentDocument does, so the two behave
			// alike.
			num = ((doc == null) ? Module1.ecl(0L) : Module1.ecl(doc.Native));
			int num2;
			if (0 != num)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			bool result = (byte)num2 != 0;
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool UnlockDocument(Document doc)
		{
			int num;
			num = ((doc == null) ? Module1.ecj(0L) : Module1.ecj(doc.Native));
			int num2;
			if (0 != num)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			bool result = (byte)num2 != 0;
			return result;
		}

		public static unsafe Document GetCurrentDocument()
		{
			Document result;
			// A null native pointer yields null. Otherwise each call builds a new Document, so two
			// results are different references that compare equal by file name.
			ASObjectsAPI.Document* ptr = Module1.ecz();
			if (ptr == null)
			{
				return null;
			}
			result = new Document();
			result.setDocument(ptr);
			return result;
		}

		public static unsafe void SetCurrentDocument(Document doc)
		{
			// A null argument is ignored without any error.
			if (doc != null)
			{
				Module1.ecy(doc.Native);
			}
		}
	}
}
