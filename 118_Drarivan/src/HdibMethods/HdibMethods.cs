/*
 * Moves DIB image handles between image objects from different libraries by finding their handle
 * methods through reflection. CopyTo, TransferTo and ApplyTo first accept only types whose full
 * name starts with "Drarivan." or "ImageGear.". HdibMethodInfo then finds a handle-returning
 * method on the source and a handle-taking method on the target, matched by signature and by the
 * shape of an enum parameter. The matched enum value tells the method whether to duplicate or hand
 * over the handle. ApplyTo lends a duplicated handle to a delegate and frees it afterwards with
 * GlobalFree.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Drarivan.HdibMethods
{
	internal class HdibMethods
	{
		/// <summary>
		/// Releases the duplicate handle that ApplyTo requested; in that mode the caller owns the
		/// handle, so it must be freed here.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern IntPtr GlobalFree(IntPtr hMem);

		/// <summary>
		/// Copies the source image to the target image, leaving the source image intact.
		/// </summary>
		/// <param name="source">The source image to copy from.</param>
		/// <param name="target">The target image to copy to.</param>
		public static void CopyTo(object source, object target)
		{
			Type targetType = target.GetType();
			Type sourceType = source.GetType();

			string targetCompleteName = targetType.ToString();
			string sourceCompleteName = sourceType.ToString();

			// Type.ToString gives the namespace-qualified name, so a type in any other namespace
			// is rejected before any reflection lookup runs.
			if (!targetCompleteName.StartsWith("Drarivan.") && !targetCompleteName.StartsWith("ImageGear."))
			{
				throw new ArgumentException("The destination object is not a supported type.");
			}
			if (!sourceCompleteName.StartsWith("Drarivan.") && !sourceCompleteName.StartsWith("ImageGear."))
			{
				throw new ArgumentException("The source object is not a supported type.");
			}

			// A null Method means the target has no matching method, or has more than one matching
			// private method; both cases end in the same exception.
			HdibMethodInfo targetInfo = HdibMethodInfo.FindFromHdibMethod(target);
			if (targetInfo.Method == null)
			{
				throw new ArgumentException("The destination object is not a supported type.");
			}

			HdibMethodInfo sourceInfo = HdibMethodInfo.FindToHdibMethod(source);
			if (sourceInfo.Method == null)
			{
				throw new ArgumentException("The source object is not a supported type.");
			}

			// These are swapped because the source is not being removed/consumed and the destination is disposed
			object[] sourceParams = new object[] { sourceInfo.ReturnDuplicateEnumValue };
			// The source returns a new handle, and the target takes ownership of it in transfer
			// mode, so the source keeps its own image data.
			object[] targetParams = new object[] { sourceInfo.Method.Invoke(source, sourceParams), targetInfo.TransferInternalEnumValue };

			targetInfo.Method.Invoke(target, targetParams);
		}

		/// <summary>
		/// Transfers the source image to the target image, handing over the source image's data.
		/// </summary>
		/// <param name="source">The source image to move from.</param>
		/// <param name="target">The target image to move to.</param>
		public static void TransferTo(object source, object target)
		{
			Type targetType = target.GetType();
			Type sourceType = source.GetType();

			string targetCompleteName = targetType.ToString();
			string sourceCompleteName = sourceType.ToString();

			if (!targetCompleteName.StartsWith("Drarivan.") && !targetCompleteName.StartsWith("ImageGear."))
			{
				throw new ArgumentException("The destination object is not a supported type.");
			}
			if (!sourceCompleteName.StartsWith("Drarivan.") && !sourceCompleteName.StartsWith("ImageGear."))
			{
				throw new ArgumentException("The source object is not a supported type.");
			}

			HdibMethodInfo targetInfo = HdibMethodInfo.FindFromHdibMethod(target);
			if (targetInfo.Method == null)
			{
				throw new ArgumentException("The destination object is not a supported type.");
			}

			HdibMethodInfo sourceInfo = HdibMethodInfo.FindToHdibMethod(source);
			if (sourceInfo.Method == null)
			{
				throw new ArgumentException("The source object is not a supported type.");
			}

			// These are swapped because the image is being transfered, so the source is disposed
			object[] sourceParams = new object[] { sourceInfo.TransferInternalEnumValue };
			// The handle the source gives up is passed straight to the target in transfer mode, so
			// no duplicate is made and no handle is left for this method to free.
			object[] targetParams = new object[] { sourceInfo.Method.Invoke(source, sourceParams), targetInfo.TransferInternalEnumValue };

			targetInfo.Method.Invoke(target, targetParams);
		}

		/// <summary>
		/// Duplicates an image handle for use by a method or lambda expression.
		/// </summary>
		/// <typeparam name="TResult">The return type of the used method or lambda expression.</typeparam>
		/// <param name="op">The method or lambda expression to run.</param>
		/// <param name="target">The image to use.</param>
		/// <returns>The return value of the method or lambda expression.</returns>
		public static TResult ApplyTo<TResult>(ApplyFunc<IntPtr, TResult> op, object target)
		{
			string typename = target.GetType().ToString();
			if (!typename.StartsWith("Drarivan.") && !typename.StartsWith("ImageGear."))
			{
				throw new ArgumentException("The image object is not a supported type.");
			}

			HdibMethodInfo info = HdibMethodInfo.FindToHdibMethod(target);
			if (info.Method == null)
			{
				throw new ArgumentException("The image object is not a supported type.");
			}

			// Asking for a duplicate means the delegate works on a copy that this method owns, and
			// the target's own image is left as it was.
			object[] parameters = new object[] { info.ReturnDuplicateEnumValue };
			object handleObj = info.Method.Invoke(target, parameters);

			object retValue = null;

			// The invoked method returns a boxed IntPtr; the finally block frees the duplicate
			// even when op throws, and skips a zero handle.
			try { retValue = op((IntPtr)handleObj); }
			finally
			{
				if ((IntPtr)handleObj != IntPtr.Zero) { GlobalFree((IntPtr)handleObj); }
			}

			return (TResult)retValue;
		}

		/// <summary>
		/// Lookup result: Method is null when no usable method was found; otherwise the enum fields
		/// hold boxed members of whichever expected enum matched.
		/// </summary>
		internal class HdibMethodInfo
		{
			/// <summary>
			/// FindFromHdibMethod fills CreateCopyEnumValue and FindToHdibMethod fills
			/// ReturnDuplicateEnumValue; both fill TransferInternalEnumValue.
			/// </summary>
			public MethodInfo Method;
			public object CreateCopyEnumValue;
			public object ReturnDuplicateEnumValue;
			public object TransferInternalEnumValue;

			/// <summary>
			/// Checks an enum type by shape rather than identity. Names are compared in order only
			/// when checkNames is true, which callers pass only for public methods. Values are
			/// always compared position by position. For example, ExpectedPublicToHdibMethods
			/// yields values {0, 1}, so a matching enum needs exactly two members, valued 0 and 1,
			/// with the same names.
			/// </summary>
			private static bool EnumsEqual(Type enum1, Type enum2, bool checkNames)
			{
				if (checkNames)
				{
					string[] names1 = Enum.GetNames(enum1);
					string[] names2 = Enum.GetNames(enum2);
					if (names1.Length != names2.Length)
					{
						return false;
					}
					for (int i = 0; i < names1.Length; i++)
					{
						if (!names1[i].Equals(names2[i]))
						{
							return false;
						}
					}
				}

				Array values1 = Enum.GetValues(enum1);
				Array values2 = Enum.GetValues(enum2);

				if (values1.Length != values2.Length)
				{
					return false;
				}

				for (int i = 0; i < values1.Length; i++)
				{
					if ((int)values1.GetValue(i) != (int)values2.GetValue(i))
					{
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// A method whose parameter types come from an assembly that is absent (the Windows
			/// Forms view types where only the image classes run) cannot be a DIB method, and is
			/// passed over.
			/// </summary>
			private static ParameterInfo[] ParametersOrNull(MethodInfo method)
			{
				// Only a missing assembly is treated as "not a candidate"; any other failure while
				// reading the parameters propagates.
				try
				{
					return method.GetParameters();
				}
				catch (System.IO.FileNotFoundException)
				{
					return null;
				}
			}

			/// <summary>
			/// Public instance methods are scanned first, then non-public ones. A public method
			/// counts only if it is named FromHdib, while a private method may have any name as
			/// long as its signature and enum match.
			/// </summary>
			public static HdibMethodInfo FindFromHdibMethod(object o)
			{
				HdibMethodInfo foundInfo = new HdibMethodInfo();
				Type type = o.GetType();

				foreach (BindingFlags extraFlags in new BindingFlags[]
					{
						BindingFlags.Public,
						BindingFlags.NonPublic
					})
				{
					foreach (MethodInfo thisMethod in type.GetMethods(BindingFlags.Instance | extraFlags))
					{
						if (thisMethod.IsPublic && !thisMethod.Name.Equals("FromHdib")) { continue; }
						ParameterInfo[] thisMethodParameters = ParametersOrNull(thisMethod);
						if (thisMethodParameters == null) { continue; }
						// The method needs an IntPtr handle followed by an enum; checking BaseType
						// against Enum is how the second parameter is tested for being an enum
						// type.
						if (thisMethodParameters.Length == 2
							&& thisMethodParameters[0].ParameterType == typeof(IntPtr)
							&& thisMethodParameters[1].ParameterType.BaseType == typeof(Enum)
							&& (thisMethod.IsPublic ?
								EnumsEqual(typeof(ExpectedPublicFromHdibMethods), thisMethodParameters[1].ParameterType, thisMethod.IsPublic) :
								EnumsEqual(typeof(ExpectedPrivateFromHdibMethods), thisMethodParameters[1].ParameterType, thisMethod.IsPublic)))
						{
							if (!thisMethod.IsPublic)
							{
								// The first private match is kept, but a second one makes the
								// choice ambiguous: with two such methods Method becomes null and
								// the callers throw.
								if (foundInfo.Method == null)
								{
									foundInfo.Method = thisMethod;
									foundInfo.CreateCopyEnumValue = ExpectedPrivateFromHdibMethods.CreateCopy;
									foundInfo.TransferInternalEnumValue = ExpectedPrivateFromHdibMethods.TransferInternal;
								}
								else
								{
									foundInfo.Method = null;
									return foundInfo;
								}
							}
							else
							{
								// A public FromHdib is taken at once, and since the public pass
								// runs first it wins over any private candidate.
								foundInfo.Method = thisMethod;
								foundInfo.CreateCopyEnumValue = ExpectedPublicFromHdibMethods.CreateCopy;
								foundInfo.TransferInternalEnumValue = ExpectedPublicFromHdibMethods.TransferInternal;
								return foundInfo;
							}
						}
					}
				}
				return foundInfo;
			}

			/// <summary>
			/// Mirrors FindFromHdibMethod for the handle-returning side: one enum parameter, public
			/// methods only if named ToHdib, the first public match returned at once, and a second
			/// private match yielding a null Method.
			/// </summary>
			public static HdibMethodInfo FindToHdibMethod(object o)
			{
				HdibMethodInfo foundInfo = new HdibMethodInfo();
				Type type = o.GetType();

				foreach (BindingFlags extraFlags in new BindingFlags[]
					{
						BindingFlags.Public,
						BindingFlags.NonPublic
					})
				{
					foreach (MethodInfo thisMethod in type.GetMethods(BindingFlags.Instance | extraFlags))
					{
						if (thisMethod.IsPublic && !thisMethod.Name.Equals("ToHdib")) { continue; }
						ParameterInfo[] thisMethodParameters = ParametersOrNull(thisMethod);
						if (thisMethodParameters == null) { continue; }
						if (thisMethodParameters.Length == 1
							&& thisMethodParameters[0].ParameterType.BaseType == typeof(Enum)
							&& (thisMethod.IsPublic ?
								EnumsEqual(typeof(ExpectedPublicToHdibMethods), thisMethodParameters[0].ParameterType, thisMethod.IsPublic) :
								EnumsEqual(typeof(ExpectedPrivateToHdibMethods), thisMethodParameters[0].ParameterType, thisMethod.IsPublic)))
						{
							if (!thisMethod.IsPublic)
							{
								if (foundInfo.Method == null)
								{
									foundInfo.Method = thisMethod;
									foundInfo.ReturnDuplicateEnumValue = ExpectedPrivateToHdibMethods.ReturnDuplicate;
									foundInfo.TransferInternalEnumValue = ExpectedPrivateToHdibMethods.TransferInternal;
								}
								else
								{
									foundInfo.Method = null;
									return foundInfo;
								}
							}
							else
							{
								foundInfo.Method = thisMethod;
								foundInfo.ReturnDuplicateEnumValue = ExpectedPublicToHdibMethods.ReturnDuplicate;
								foundInfo.TransferInternalEnumValue = ExpectedPublicToHdibMethods.TransferInternal;
								return foundInfo;
							}
						}
					}
				}
				return foundInfo;
			}
		}

		/// <summary>
		/// ApplyTo uses this with T set to IntPtr, so the delegate receives the duplicated handle.
		/// </summary>
		public delegate TResult ApplyFunc<T, TResult>(T arg);

		/// <summary>
		/// Private candidates are matched by values only. These aliases keep the value list in step
		/// with the ImagXpress enum, because Enum.GetValues lists one entry per name, giving 3943,
		/// 3943, 3947, 3947.
		/// </summary>
		internal enum ExpectedPrivateFromHdibMethods
		{
			CreateCopy = 3943,
			TransferInternal = 3947,
			// The names the ImagXpress face uses for the same two methods.
			CopyOwnHdib = CreateCopy,
			NoCopyNoOwnHdib = TransferInternal,
		}

		/// <summary>
		/// A private ToHdib-style enum must likewise list 3929 twice, then 3931 twice, in that
		/// order.
		/// </summary>
		internal enum ExpectedPrivateToHdibMethods
		{
			ReturnDuplicate = 3929,
			TransferInternal = 3931,
			CopyConvertedDibOwnNewDib = ReturnDuplicate,
			NoCopyConvertedDibOwnNewDib = TransferInternal,
		}

		/// <summary>
		/// Public candidates are also compared by name, so the target's enum must have exactly
		/// CreateCopy = 0 and TransferInternal = 1.
		/// </summary>
		internal enum ExpectedPublicFromHdibMethods
		{
			CreateCopy = 0,
			TransferInternal = 1,
		}

		internal enum ExpectedPublicToHdibMethods
		{
			ReturnDuplicate = 0,
			TransferInternal = 1,
		}
	}
}
