/*
 * Evaluates a type 4 PDF function, whose stream holds a PostScript calculator program. The stream
 * is decoded and lexed once into a tree of tokens, where each brace-delimited procedure becomes a
 * Block token holding its own list. Calculate clamps the inputs to Domain and pushes them on an
 * OperandStack. It then walks the token tree with Execute and pops the results back out, clamped
 * to Range. Setting PostScript clears the cached tokens and parses again.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.PdfFunctions
{
	/// <summary>
	///  Represents type 4 PDF function.
	/// </summary>
	public class PdfPostScriptFunction : PdfFunction
	{
		
		/// <summary>
		/// One parsed program element. Value holds a number, an index into Operators, or 0/1 for a
		/// boolean. Only Block tokens carry a nested token list.
		/// </summary>
		private class PostScriptToken
		{
			private TokenType type;
			private double value;
			private List<PostScriptToken> tokens;

			internal PostScriptToken()
			{

			}

			/// <summary>
			/// The nested list is created only for Block tokens. Tokens made with the parameterless
			/// constructor keep a null list and the enum's default type, Boolean, until their
			/// properties are set.
			/// </summary>
			internal PostScriptToken(TokenType type, double value)
			{
				this.type = type;
				if(type == TokenType.Block)
				{
					tokens = new List<PostScriptToken>();
				}
				this.value = value;
			}

			internal TokenType Type
			{
				get
				{
					return type;
				}

				set
				{
					type = value;
				}
			}

			internal double Value
			{
				get
				{
					return value;
				}

				set
				{
					this.value = value;
				}
			}

			internal List<PostScriptToken> Tokens
			{
				get
				{
					return tokens;
				}
			}

			/// <summary>
			/// Operator tokens are shown by name, looked up through Operators with Value as the
			/// index. Blocks show how many tokens they contain.
			/// </summary>
			public virtual string ToDebugString()
			{
				string tokenValue = "";
				switch(type)
				{
					case TokenType.Operator:
						tokenValue = Operators[(int)value];
						break;
					case TokenType.Number:
						tokenValue = string.Format("{0} push", value);
						break;
					case TokenType.Boolean:
						tokenValue = string.Format("{0}", value != 0);
						break;
					case TokenType.Block:
						tokenValue = string.Format("Block: {0} calls", tokens.Count);
						break;
					default:
						tokenValue = string.Format("{0}:{1}", type, value);
						break;
				}

				return tokenValue;
			}
		}

		/// <summary>
		/// Parsed program. After ParseFunction it is the body of the outer procedure rather than a
		/// single wrapping Block.
		/// </summary>
		private List<PostScriptToken> tokens;

		/// <summary>
		/// Used when reading an existing function dictionary, so the program is parsed right away.
		/// </summary>
		internal PdfPostScriptFunction(PdfCosDictionary functionDictionary) : base(functionDictionary)
		{
			ParseFunction();
		}

		/// <summary>
		/// Creates an instance of the PdfPostScriptFunction class.
		/// </summary>
		public PdfPostScriptFunction() : base(new PdfCosStream())
		{
			// The constructor chain does not parse anything, so tokens stays null until PostScript
			// is assigned.
			CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(4);
		}

		/// <summary>
		/// Creates an instance of the PdfPostScriptFunction class.
		/// </summary>
		public PdfPostScriptFunction(byte[] postScript) : this()
		{
			// this() has already created the stream, so this assignment stores the bytes and
			// triggers parsing through the setter.
			PostScript = postScript;
			CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(4);
		}

		/// <summary>
		/// Operator tokens store their position in this array, and Execute maps that position back
		/// to a name. Parsing and execution must therefore share this one array, and a name that is
		/// missing from it makes parsing stop.
		/// </summary>
		internal static string[] Operators = { "abs", "add", "and", "atan", "bitshift", "ceiling", "copy", "cos", "cvi", "cvr", "div", "dup", "eq", "exch", "exp",
																"false", "floor", "ge", "gt", "idiv", "index", "le", "ln", "log", "lt", "mod", "mul", "ne", "neg", "not",
																"or", "pop", "roll", "round", "sin", "sqrt", "sub", "true", "truncate", "xor", "if", "ifelse", "return"
															};

		/// <summary>
		/// Gets or sets PostScript function text stream.
		/// </summary>
		public byte[] PostScript
		{
			get
			{
				PdfCosStream cosStream = CosDictionary as PdfCosStream;
				return cosStream.Stream;
			}

			set
			{
				// A null program is rejected before anything changes, so the previous stream and
				// tokens stay as they were.
				if(value == null)
				{
					throw new ArgumentNullException("Stream", "Stream cannot be null.");
				}
				else
				{
					PdfCosStream cosStream = CosDictionary as PdfCosStream;
					cosStream.Stream = value;
					// Clearing the cache is required because ParseFunction does nothing while
					// tokens is non-null.
					tokens = null;
					ParseFunction();
				}
			}
		}

		/// <summary>
		/// OperandStack stores these values as byte tags, and it uses only Number and Boolean.
		/// </summary>
		enum TokenType
		{
			Boolean,
			Number,
			Operator,
			Block
		}

		internal void ParseFunction()
		{
			// The null check makes parsing happen once, with the result cached for every later
			// Calculate call.
			if(tokens == null)
			{
				tokens = new List<PostScriptToken>();
				// Scratch buffer that the lexer fills with the bytes of each token before it is
				// converted to a number or an operator name.
				byte[] buffer = new byte[64];
				
				PdfCosStream postScriptStream = CosDictionary as PdfCosStream;

				DomainLoader lexer = new DomainLoader(postScriptStream.DecodedStream);

				bool success = ParseTokens(tokens, lexer, buffer);
				// A well-formed program is one outer procedure, so a lone Block is unwrapped and
				// Execute receives its contents directly.
				if(tokens.Count == 1)
				{
					if(tokens[0].Type == TokenType.Block)
					{
						tokens = tokens[0].Tokens;
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Double[] Calculate(Double[] input)
		{
			// Each call gets a fresh stack, so no state carries over between evaluations.
			OperandStack stack = new OperandStack();

			int countInput = InputDimension;
			int countOutput = OutputDimension;
			Double[] output = new double[countOutput];

			Double[] domain = Domain;
			Double[] range = Range;

			for(int i = 0; i < countInput; i++)
			{
				// Each input is clamped to its domain pair. For example, with domain [0 1] an
				// input of 1.5 is pushed as 1 and an input of -0.2 is pushed as 0.
				double inp = input[i] > domain[2 * i + 1] ? domain[2 * i + 1] : (input[i] < domain[2 * i] ? domain[2 * i] : input[i]);
				stack.PushNumber(inp);
			}

			Execute(tokens, stack);

			// The last output ends up on top of the stack, so outputs are popped from the end. If
			// the stack ends as [0.2 0.7] with two outputs, 0.7 goes to output[1] and 0.2 to
			// output[0], each then clamped to its range pair.
			for(int i = countOutput - 1; i >= 0; i--)
			{
				double outp = stack.PopNumber();
				output[i] = outp > range[2 * i + 1] ? range[2 * i + 1] : (outp < range[2 * i] ? range[2 * i] : outp);
			}

			return output;
		}

		/// <summary>
		/// Fills tokenList from the lexer, recursing once for each nested procedure. It returns
		/// true only when the current block is closed by a rootCancel token. End of input, an
		/// unknown operator name or any other token kind stops the loop and returns false.
		/// </summary>
		private bool ParseTokens(List<PostScriptToken> tokenList, DomainLoader lexer, byte[] buffer)
		{
			bool r = true;
			int tokenLength = 0;
			ContextHelper activeToken = ContextHelper.windowCache;
			PostScriptToken c1 = null;

			while(r)
			{
				tokenLength = lexer.NextToken(buffer, out activeToken);

				if(tokenLength < 0)
				{
					r = false;
					break;
				}

				switch(activeToken)
				{
					case ContextHelper.childHandler:
						r = false;
						break;
					// Both numeric token kinds are converted to a double by the same call.
					case ContextHelper.addressPosition:
					case ContextHelper.activeWrapper:
						double num = BuilderAttribute.ParseNumber(buffer, 0, tokenLength);
						c1 = new PostScriptToken(TokenType.Number, num);
						tokenList.Add(c1);
						break;
					// The nested call fills the new Block's own list and returns after its closing
					// token, so the outer loop then continues at the same level.
					case ContextHelper.filterHeader:
						c1 = new PostScriptToken(TokenType.Block, 0);
						tokenList.Add(c1);
						bool b2 = ParseTokens(c1.Tokens, lexer, buffer);
						break;
					// Each closed block gets an explicit return operator appended. Execute stops
					// at it, so execution leaves the block even if tokens follow it.
					case ContextHelper.rootCancel:
						c1 = new PostScriptToken();
						c1.Type = TokenType.Operator;
						c1.Value = Array.IndexOf(Operators, "return");
						tokenList.Add(c1);
						return true;
					// Names, including true, false, if and ifelse, become Operator tokens holding
					// their index in Operators.
					case ContextHelper.keywordsMap:
						string s = BitmapManager.Instance.Decode(buffer, 0, tokenLength);
						int index = Array.IndexOf(Operators, s);
						if(index < 0)
						{
							r = false;
						}
						else
						{
							c1 = new PostScriptToken(TokenType.Operator, index);
							tokenList.Add(c1);
						}
						break;
					default:
						r = false;
						break;
				}
			}

			return r;
		}

		private bool ParseTokens(DomainLoader lexer, byte[] buffer)
		{
			bool r = true;
			int tokenLength = 0;
			ContextHelper activeToken = ContextHelper.windowCache;
			PostScriptToken c1 = null;

			int offsetIf = -1;
			int offsetIfFalse = -1;
			int offsetIfTrue = -1;

			while(r)
			{
				tokenLength = lexer.NextToken(buffer, out activeToken);

				if(tokenLength < 0)
				{
					r = false;
					break;
				}

				switch(activeToken)
				{
					case ContextHelper.childHandler:
						r = false;
						break;
					case ContextHelper.addressPosition:
					case ContextHelper.activeWrapper:
						double num = BuilderAttribute.ParseNumber(buffer, 0, tokenLength);
						c1 = new PostScriptToken(TokenType.Number, num);
						tokens.Add(c1);
						break;
					case ContextHelper.filterHeader:
						offsetIf = tokens.Count;
						tokens.Add(new PostScriptToken());
						tokens.Add(new PostScriptToken());
						tokens.Add(new PostScriptToken());
						tokens.Add(new PostScriptToken());
						offsetIfTrue = tokens.Count;
						r = ParseTokens(lexer, buffer);
						if(r)
						{
							tokenLength = lexer.NextToken(buffer, out activeToken);
							if(tokenLength < 0)
							{
								r = false;
							}
							else
							{
								if(activeToken == ContextHelper.filterHeader)
								{
									offsetIfFalse = tokens.Count;
									r = ParseTokens(lexer, buffer);
									if(!r)
									{
										break;
									}

									tokenLength = lexer.NextToken(buffer, out activeToken);
									if(tokenLength < 0)
									{
										r = false;
										break;
									}
								}

								if(activeToken == ContextHelper.keywordsMap)
								{
									string s = BitmapManager.Instance.Decode(buffer, 0, tokenLength);
									if(s == "if")
									{
										if(offsetIfFalse >= 0)
										{
											r = false;
											break;
										}

										tokens[offsetIf].Type = TokenType.Operator;
										tokens[offsetIf].Value = Array.IndexOf(Operators, "if");
										tokens[offsetIf + 2].Type = TokenType.Block;
										tokens[offsetIf + 2].Value = offsetIfTrue;
										tokens[offsetIf + 3].Type = TokenType.Block;
										tokens[offsetIf + 3].Value = tokens.Count;
									}
									else if(s == "ifelse")
									{
										if(offsetIfFalse < 0)
										{
											r = false;
											break;
										}
										tokens[offsetIf].Type = TokenType.Operator;
										tokens[offsetIf].Value = Array.IndexOf(Operators, "ifelse");
										tokens[offsetIf + 1].Type = TokenType.Block;
										tokens[offsetIf + 1].Value = offsetIfFalse;
										tokens[offsetIf + 2].Type = TokenType.Block;
										tokens[offsetIf + 2].Value = offsetIfTrue;
										tokens[offsetIf + 3].Type = TokenType.Block;
										tokens[offsetIf + 3].Value = tokens.Count;
									}
									else
									{
										r = false;
									}
								}
								else
								{
									r = false;
								}
							}
						}
						break;
					case ContextHelper.rootCancel:
						c1 = new PostScriptToken();
						c1.Type = TokenType.Operator;
						c1.Value = Array.IndexOf(Operators, "return");
						tokens.Add(c1);
						return true;
					case ContextHelper.keywordsMap:
						{
							string keywords = BitmapManager.Instance.Decode(buffer, 0, tokenLength);
							int index = Array.IndexOf(Operators, keywords);
							if(index < 0)
							{
								r = false;
							}
							else
							{
								c1 = new PostScriptToken(TokenType.Operator, index);
								tokens.Add(c1);
							}
							break;
						}
					default:
						r = false;
						break;
				}
			}

			return r;
		}

		/// <summary>
		/// Runs a token list against the shared stack. Numbers are pushed, operators act on the
		/// stack, and Block tokens are skipped. A Block runs only when a following if or ifelse
		/// selects it by looking back in the list.
		/// </summary>
		private void Execute(List<PostScriptToken> tokenList, OperandStack stack)
		{
			int int1 = 0;
			int int0 = 0;
			double dbl0 = 0;
			double dbl1 = 0;
			bool bool0 = true;
			bool bool1 = true;

			for(int count = 0; count < tokenList.Count; count++)
			{
				TokenType type = tokenList[count].Type;
				switch(type)
				{
					case TokenType.Number:
						stack.PushNumber(tokenList[count].Value);
						continue;
					case TokenType.Operator:
						break;
					default:
						continue;
				}

				string s = Operators[(int)tokenList[count].Value];
				switch(s)
				{
					case "abs":
						stack.PushNumber((double)Math.Abs(stack.PopNumber()));
						break;
					case "add":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushNumber(dbl0 + dbl1);
						break;
					case "and":
						// A boolean on top selects logical and; otherwise both operands are
						// truncated to int and combined bitwise. The same choice applies to or,
						// xor and not.
						if(stack.IsBooleanOnTop)
						{
							bool0 = stack.PopBoolean();
							bool1 = stack.PopBoolean();
							stack.PushBoolean(bool0 & bool1);
						}
						else
						{
							int1 = (int)stack.PopNumber();
							int0 = (int)stack.PopNumber();
							stack.PushNumber(int1 & int0);
						}
						break;
					case "atan":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						// Atan2 takes numerator then denominator, and the result is converted to
						// degrees in [0, 360). For example, 0 -1 atan gives 180, and -1 0 atan
						// gives -90 + 360 = 270.
						dbl0 = Math.Atan2(dbl0, dbl1) * 180 / Math.PI;
						if(dbl0 < 0)
						{
							dbl0 += 360;
						}
						stack.PushNumber(dbl0);
						break;
					case "bitshift":
						int0 = (int)stack.PopNumber();
						int1 = (int)stack.PopNumber();
						// A positive shift moves left. A negative shift moves right without sign
						// fill because of the uint cast. For example, 8 -2 bitshift gives 2.
						if(int0 > 0)
						{
							stack.PushNumber(int1 << int0);
						}
						else if(int0 < 0)
						{
							stack.PushNumber((uint)int1 >> -int0);
						}
						else
						{
							stack.PushNumber(int1);
						}
						break;
					case "ceiling":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Ceiling(dbl0));
						break;
					case "copy":
						stack.Copy();
						break;
					case "cos":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Cos(dbl0 * Math.PI / 180));
						break;
					case "cvi":
						stack.PushNumber(Math.Truncate(stack.PopNumber()));
						break;
					case "cvr":
						stack.PushNumber(stack.PopNumber());
						break;
					case "div":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushNumber(dbl0 / dbl1);
						break;
					case "dup":
						stack.Duplicate();
						break;
					case "eq":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushBoolean(dbl0 == dbl1);
						break;
					case "exch":
						stack.Exchange();
						break;
					case "exp":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Pow(dbl0, dbl1));
						break;
					case "false":
						stack.PushBoolean(false);
						break;
					case "floor":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Floor(dbl0));
						break;
					case "ge":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushBoolean(dbl0 >= dbl1);
						break;
					case "gt":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushBoolean(dbl0 > dbl1);
						break;
					case "idiv":
						int0 = (int)stack.PopNumber();
						int1 = (int)stack.PopNumber();
						// Operands are truncated to int, and C# integer division truncates toward
						// zero, so -7 2 idiv gives -3 and -7 2 mod gives -1. A zero divisor throws
						// DivideByZeroException.
						stack.PushNumber(int1 / int0);
						break;
					case "index":
						stack.Index();
						break;
					case "le":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushBoolean(dbl0 <= dbl1);
						break;
					case "ln":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Log(dbl0));
						break;
					case "log":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Log10(dbl0));
						break;
					case "lt":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushBoolean(dbl0 < dbl1);
						break;
					case "mod":
						int0 = (int)stack.PopNumber();
						int1 = (int)stack.PopNumber();
						stack.PushNumber(int1 % int0);
						break;
					case "mul":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushNumber(dbl0 * dbl1);
						break;
					case "ne":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushBoolean(dbl0 != dbl1);
						break;
					case "neg":
						dbl0 = stack.PopNumber();
						stack.PushNumber(-dbl0);
						break;
					case "not":
						if(stack.IsBooleanOnTop)
						{
							bool0 = stack.PopBoolean();
							stack.PushBoolean(!bool0);
						}
						else
						{
							int0 = (int)stack.PopNumber();
							stack.PushNumber(~int0);
						}
						break;
					case "or":
						if(stack.IsBooleanOnTop)
						{
							bool0 = stack.PopBoolean();
							bool1 = stack.PopBoolean();
							stack.PushBoolean(bool0 | bool1);
						}
						else
						{
							int1 = (int)stack.PopNumber();
							int0 = (int)stack.PopNumber();
							stack.PushNumber(int1 | int0);
						}
						break;
					case "pop":
						// The popped value is discarded. An empty stack just yields 0 and changes
						// nothing.
						double rmv = stack.PopNumber();
						break;
					case "roll":
						// The shift amount is on top and the element count beneath it, matching
						// the n j roll operand order.
						int0 = (int)stack.PopNumber();
						int1 = (int)stack.PopNumber();
						stack.Roll(int1, int0);
						break;
					case "round":
						dbl0 = stack.PopNumber();
						// Math.Round defaults to round-half-to-even, so 2.5 gives 2 and 3.5 gives
						// 4.
						stack.PushNumber(Math.Round(dbl0));
						break;
					case "sin":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Sin(dbl0 * Math.PI / 180));
						break;
					case "sqrt":
						dbl0 = stack.PopNumber();
						stack.PushNumber(Math.Sqrt(dbl0));
						break;
					case "sub":
						dbl1 = stack.PopNumber();
						dbl0 = stack.PopNumber();
						stack.PushNumber(dbl0 - dbl1);
						break;
					case "true":
						stack.PushBoolean(true);
						break;
					case "truncate":
						dbl0 = stack.PopNumber();
						// The int cast drops the fraction toward zero, so -2.7 gives -2.
						stack.PushNumber((int)(dbl0));
						break;
					case "xor":
						if(stack.IsBooleanOnTop)
						{
							bool0 = stack.PopBoolean();
							bool1 = stack.PopBoolean();
							stack.PushBoolean(bool0 ^ bool1);
						}
						else
						{
							int1 = (int)stack.PopNumber();
							int0 = (int)stack.PopNumber();
							stack.PushNumber(int1 ^ int0);
						}
						break;
					case "if":
						// For bool {proc} if, the procedure's Block is the token just before the
						// operator.
						bool0 = stack.PopBoolean();
						if(bool0)
						{
							Execute(tokenList[count - 1].Tokens, stack);
						}
						continue;
					case "ifelse":
						// For bool {t} {f} ifelse, the true Block sits two tokens back and the
						// false Block one token back.
						bool0 = stack.PopBoolean();
						if(bool0)
						{
							Execute(tokenList[count - 2].Tokens, stack);
						}
						else
						{
							Execute(tokenList[count - 1].Tokens, stack);
						}
						break;
					// Ends only the current Execute call, so a return inside a block hands control
					// back to the enclosing list.
					case "return":
						return;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Stack kept as two parallel lists, values and their type tags, indexed together by
		/// stackSize. Every operation must update both lists at the same positions, or the booleans
		/// and numbers fall out of step.
		/// </summary>
		private class OperandStack
		{
			private List<double> values;
			private List<byte> valueTypes;
			private int stackSize;

			internal OperandStack()
			{
				values = new List<double>();
				valueTypes = new List<byte>();
				stackSize = 0;
			}

			internal void PushNumber(double value)
			{
				values.Add(value);
				valueTypes.Add((byte)TokenType.Number);
				stackSize++;
			}

			internal void PushBoolean(bool value)
			{
				// Booleans are stored as 1 or 0, so popping one as a number yields 1 or 0.
				values.Add(value ? 1 : 0);
				valueTypes.Add((byte)TokenType.Boolean);
				stackSize++;
			}

			internal double PopNumber()
			{
				// Popping an empty stack returns 0 instead of failing. PopBoolean likewise returns
				// false.
				if(stackSize <= 0)
				{
					return 0;
				}

				double dbl = values[stackSize - 1];
				values.RemoveAt(stackSize - 1);
				valueTypes.RemoveAt(stackSize - 1);
				stackSize--;
				return dbl;
			}

			internal void Duplicate()
			{
				if(stackSize <= 0)
				{
					return;
				}

				values.Add(values[stackSize - 1]);
				valueTypes.Add(valueTypes[stackSize - 1]);
				stackSize++;
			}

			internal void Exchange()
			{
				if(stackSize <= 1)
				{
					return;
				}

				double v1 = values[stackSize - 1];
				double v2 = values[stackSize - 2];
				values[stackSize - 1] = v2;
				values[stackSize - 2] = v1;
				byte v3 = valueTypes[stackSize - 1];
				byte v4 = valueTypes[stackSize - 2];
				valueTypes[stackSize - 1] = v4;
				valueTypes[stackSize - 2] = v3;
			}

			/// <summary>
			/// Copies the element n places below the top, so 0 index behaves like dup. For [a b c]
			/// with 2 index, position 3-2-1 = 0 gives a. An out-of-range n is consumed and nothing
			/// is pushed.
			/// </summary>
			internal void Index()
			{
				int index = (int)PopNumber();
				if(index < 0 || index >= stackSize)
				{
					return;
				}

				values.Add(values[stackSize - index - 1]);
				valueTypes.Add(valueTypes[stackSize - index - 1]);
				stackSize++;
			}

			/// <summary>
			/// Duplicates the top n elements in order. For [a b c] with 2 copy, index is 1, and the
			/// loop appends values[1]=b then values[2]=c, giving [a b c b c].
			/// </summary>
			internal void Copy()
			{
				int count = (int)PopNumber();
				if(count <= 0 || count > stackSize)
				{
					return;
				}

				int index = values.Count - count;
				for(int loop = 0; loop < count; loop++)
				{
					double dbl = values[index + loop];
					byte typ = valueTypes[index + loop];
					values.Add(values[index + loop]);
					valueTypes.Add(valueTypes[index + loop]);
					stackSize++;
				}
			}

			internal bool PopBoolean()
			{
				if(stackSize <= 0)
				{
					return false;
				}

				double dbl = values[stackSize - 1];
				values.RemoveAt(stackSize - 1);
				valueTypes.RemoveAt(stackSize - 1);
				stackSize--;
				// Any positive stored value counts as true.
				return dbl > 0;
			}

			internal bool IsBooleanOnTop
			{
				get
				{
					if(stackSize <= 0)
					{
						return false;
					}

					// The type tag of the top element decides between the logical and bitwise
					// forms of and, or, xor and not.
					return valueTypes[stackSize - 1] == (byte)TokenType.Boolean;
				}
			}

			/// <summary>
			/// Rotates the top count elements by index positions toward the top. A count larger
			/// than the stack is reduced to the whole stack, and a count of zero or less leaves the
			/// stack unchanged.
			/// </summary>
			internal void Roll(int count, int index)
			{
				if(count <= 0)
				{
					return;
				}

				if(count > values.Count)
				{
					count = values.Count;
				}

				// Negative shifts are turned into the equivalent positive rotation. With count 3,
				// index -1 gives rerv 1 and so index 2.
				if(index >= 0)
				{
					index %= count;
				}
				else
				{
					int rerv = -index % count;
					index = rerv != 0 ? count - rerv : rerv;
				}

				// Each pass moves the top element to the bottom of the window. For [a b c] with 3
				// 1 roll, one pass gives [c a b], and with index 2 it gives [b c a].
				for(int loop = 0; loop < index; loop++)
				{
					double dbl = values[stackSize - 1];
					byte typ = valueTypes[stackSize - 1];
					for(int p = stackSize - 1; p > stackSize - count; p--)
					{
						values[p] = values[p - 1];
						valueTypes[p] = valueTypes[p - 1];
					}
					values[stackSize - count] = dbl;
					valueTypes[stackSize - count] = typ;
				}
			}
		}
	}
}
