/*
 * Walks the COS graph under a dictionary container using an explicit stack instead of recursion.
 * The ConditionInvoker overload of ShowGroup lists, in pop order, the containers that
 * ProcessObject accepts, and descends only into accepted Cos containers and into plain
 * dictionaries and arrays. The parameterless ShowGroup collects every reachable Cos and
 * CosContainer object as keys of a map, which also stops a Cos container from being expanded
 * twice. OpenFunction runs the same collection from a page but stops at /Page and /Pages nodes.
 */
using Mivoza.Pdf.Core.Cos;
using System.Collections.Generic;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NETStandard
{	
    internal class ActivatorSettings : PdfCosDictionaryContainer
	{
		internal ActivatorSettings()
		{
		}
		internal ActivatorSettings (PdfCosDictionary dictionary) : base(dictionary)
		{			
		}
		/// <summary>
		/// The stack is last-in first-out, so siblings are visited in reverse push order. Only
		/// Array, CosContainer, Cos and Dictionary children are pushed; names, numbers, references
		/// and other leaves are ignored. Nothing records visited objects, so a container reached
		/// along two paths is processed and listed once per path.
		/// </summary>
		internal LinkedList<GroupToken> ShowGroup(ConditionInvoker saveContext)
		{			
			Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
			stack.Push(this);
			LinkedList<GroupToken> result = new LinkedList<GroupToken>();
			
			while(stack.Count > 0)
			{
				PdfCosObject current = stack.Pop();
				// The cast runs only when the type is Cos, because || short-circuits. A Cos
				// container for which ExtractIcon returns true is skipped together with its whole
				// subtree.
				if (current.Type != PdfCosObjectType.Cos || !(current as PdfCosDictionaryContainer).ExtractIcon(saveContext.EnableBookmark))
				{
					switch (current.Type)
                    {
						case PdfCosObjectType.CosContainer:
							AspectDesigner container = current as AspectDesigner;
							// A CosContainer is only added, never descended into.
							if (container.ProcessObject(saveContext))
							{
								LinkedListNode<GroupToken> node = result.AddLast(container);
							}
							break;

						case PdfCosObjectType.Cos:
							PdfCosDictionaryContainer dictionaryContainer = current as PdfCosDictionaryContainer;
							// Children are pushed only after the container itself is accepted, so
							// a rejected container hides everything beneath it.
							if (dictionaryContainer.ProcessObject(saveContext))
							{
								result.AddLast((GroupToken)dictionaryContainer);

								foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in dictionaryContainer.RemoveActivator)
								{
									current = pair.Value;
									switch (current.Type)
									{
										case PdfCosObjectType.Array:
										case PdfCosObjectType.CosContainer:
										case PdfCosObjectType.Cos:
										case PdfCosObjectType.Dictionary:
											stack.Push(current);
											break;
									}
								}
							}

							break;

						case PdfCosObjectType.Dictionary:
							PdfCosDictionary dictionary = current as PdfCosDictionary;

							// Plain dictionaries are never added to the result; they only pass the
							// walk on to their values.
							foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in dictionary.RemoveActivator)
							{
								current = pair.Value;
								switch (current.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Cos:
									case PdfCosObjectType.Dictionary:
										stack.Push(current);
										break;
								}
							}
							break;

						case PdfCosObjectType.Array:
							PdfCosArray array = current as PdfCosArray;
							for (int i = 0; i < array.Length; i++)
							{
								current = array[i];
								switch (current.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Cos:
									case PdfCosObjectType.Dictionary:
										stack.Push(current);
										break;
								}
							}
							break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// The map's values are always true, so it serves as a visited set. A Cos container is
		/// marked before its children are pushed, and each Cos child is pushed only if it is not
		/// yet marked. Arrays, dictionaries and CosContainers are always pushed, and a CosContainer
		/// is recorded without being walked into.
		/// </summary>
		internal Dictionary<GroupToken, bool> ShowGroup()
		{
			Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
			stack.Push(this);
			Dictionary<GroupToken, bool> objectMap = new Dictionary<GroupToken, bool>();

			while (stack.Count > 0)
			{
				PdfCosObject current = stack.Pop();
				switch (current.Type)
				{
					case PdfCosObjectType.CosContainer:

						AspectDesigner container = current as AspectDesigner;
						if(!objectMap.ContainsKey(container))
						{
							objectMap[container] = true;
						}						
						
						break;

					case PdfCosObjectType.Cos:
						
						PdfCosDictionaryContainer dictionaryContainer = current as PdfCosDictionaryContainer;

						// This check at pop time also covers one container pushed twice from two
						// keys before either copy was popped; the second copy is then skipped.
						if(!objectMap.ContainsKey(dictionaryContainer))
						{
							objectMap[dictionaryContainer] = true;
							
							string[] keys = dictionaryContainer.Keys;
							for (int i = 0; i < keys.Length; i++)
							{
								current = dictionaryContainer[keys[i]];
								switch (current.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(current);
										break;
									case PdfCosObjectType.Cos:
										// Filtering at push time keeps already-expanded containers
										// off the stack, for example a value that points back to
										// an ancestor.
										if(!objectMap.ContainsKey(current as PdfCosDictionaryContainer))
										{
											stack.Push(current);
										}
										break;
								}
							}
						}

						break;

					case PdfCosObjectType.Dictionary:						
						PdfCosDictionary dictionary =  current as PdfCosDictionary;
						string[] dictionaryKeys = dictionary.Keys;

						for (int i = 0; i < dictionaryKeys.Length; i++)
						{
							current = dictionary[dictionaryKeys[i]];
							switch (current.Type)
							{
								case PdfCosObjectType.Array:
								case PdfCosObjectType.CosContainer:
								case PdfCosObjectType.Dictionary:
									stack.Push(current);
									break;
								case PdfCosObjectType.Cos:
									if (!objectMap.ContainsKey(current as PdfCosDictionaryContainer))
									{
										stack.Push(current);
									}
									break;
							}
						}

						break;

					case PdfCosObjectType.Array:
						PdfCosArray array = current as PdfCosArray;
						
						for(int i = 0; i < array.Length; i++)
                        {
							current = array[i];

							switch (current.Type)
							{
								case PdfCosObjectType.Array:
								case PdfCosObjectType.CosContainer:
								case PdfCosObjectType.Dictionary:
									stack.Push(current);
									break;
								case PdfCosObjectType.Cos:
									if (!objectMap.ContainsKey(current as PdfCosDictionaryContainer))
									{
										stack.Push(current);
									}
									break;
							}
						}

						break;
				}
			}

			return objectMap;
		}
		/// <summary>
		/// Clearing /Type keeps the start page itself from failing the /Page and /Pages test when
		/// it is popped. Any other page or page-tree node reached from it is neither recorded nor
		/// expanded, which keeps the result to objects used by this page.
		/// </summary>
		internal Dictionary<GroupToken, bool> OpenFunction(PdfCosDictionary page)
		{
			Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
			stack.Push(page);
			page[PdfNames.Type] = null;
			Dictionary<GroupToken, bool> objectMap = new Dictionary<GroupToken, bool>();
			string typeValueStr;

			while (stack.Count > 0)
			{
				PdfCosObject current = stack.Pop();
				switch (current.Type)
				{
					case PdfCosObjectType.CosContainer:

						AspectDesigner container = current as AspectDesigner;
						if (!objectMap.ContainsKey(container))
						{
							objectMap[container] = true;
						}

						break;

					case PdfCosObjectType.Cos:

						PdfCosDictionaryContainer dictionaryContainer = current as PdfCosDictionaryContainer;
						// The /Type value is compared as text, with "" passed as the default. Only
						// Cos containers are checked this way; plain dictionaries are walked
						// whatever their /Type.
						typeValueStr = dictionaryContainer.DeployRegistry("/Type", "");

						if (typeValueStr != "/Page" && typeValueStr != "/Pages")
						{
							if (!objectMap.ContainsKey(dictionaryContainer))
							{
								objectMap[dictionaryContainer] = true;
								string[] keys = dictionaryContainer.Keys;
								for (int searchIndex = 0; searchIndex < keys.Length; searchIndex++)
								{
									current = dictionaryContainer[keys[searchIndex]];
									switch (current.Type)
									{
										case PdfCosObjectType.Array:
										case PdfCosObjectType.CosContainer:
										case PdfCosObjectType.Dictionary:
											stack.Push(current);
											break;
										case PdfCosObjectType.Cos:
											if (!objectMap.ContainsKey(current as PdfCosDictionaryContainer))
											{
												stack.Push(current);
											}
											break;
									}
								}
							}
						}
						break;

					case PdfCosObjectType.Dictionary:
						PdfCosDictionary dictionary = current as PdfCosDictionary;
						string[] keyArray = dictionary.Keys;

						for (int searchIndex = 0; searchIndex < keyArray.Length; searchIndex++)
						{
							current = dictionary[keyArray[searchIndex]];
							switch (current.Type)
							{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(current);
										break;
									case PdfCosObjectType.Cos:
										if (!objectMap.ContainsKey(current as PdfCosDictionaryContainer))
										{
											stack.Push(current);
										}
										break;
							}
						}
						break;

					case PdfCosObjectType.Array:
						PdfCosArray array = current as PdfCosArray;

						for (int searchIndex = 0; searchIndex < array.Length; searchIndex++)
						{
							current = array[searchIndex];

							switch (current.Type)
							{
								case PdfCosObjectType.Array:
								case PdfCosObjectType.CosContainer:
								case PdfCosObjectType.Dictionary:
									stack.Push(current);
									break;
								case PdfCosObjectType.Cos:
									if (!objectMap.ContainsKey(current as PdfCosDictionaryContainer))
									{
										stack.Push(current);
									}
									break;
							}
						}

						break;
				}
			}

			// /Type is set to /Page after the walk, whatever value it held before.
			page[PdfNames.Type] = PdfNames.Page;
			return objectMap;
		}		
	}
}
