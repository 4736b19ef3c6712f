/*
 * Describes one command-line argument: the switches that name it, how many parameters it takes,
 * its help text, and slots for the values and flags a parser fills in. Fluent methods adjust a
 * definition after construction, and each returns the same instance for chaining. A MaxParameters
 * of -1 means there is no upper limit, and the constructor, WithOptionalParameter and
 * ParameterNameHelp all rely on that marker. ParameterNameHelp builds the usage fragment shown
 * after a switch in help text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Environment.CommandLine
{
	public class ArgumentDetails
	{
		public string Id { get; }
		public List<ArgumentSwitch> Switches { get; private set; }
		public string HelpDescription { get; }
		public string HelpCategory { get; }
		public bool ShowInHelp { get; }
		public int MinParameters { get; set; }
		public int MaxParameters { get; set; }
		public List<string> ParameterNames { get; }
		public List<string> Values { get; }
		[MemberNotNullWhen(true, nameof(Values))]
		public bool Provided { get; set; }
		public bool ProvidedInvalid { get; set; }
		public int SwitchlessPriority { get; private set; }
		/// <summary>
		/// An argument can be given without a switch only when it has a positive switchless
		/// priority and at least one mandatory parameter.
		/// </summary>
		public bool RequiresSwitch => SwitchlessPriority == 0 || MinParameters == 0;

		public ArgumentDetails AddSwitch(ArgumentSwitch arg_switch)
		{
			Switches.Add(arg_switch);
			return this;
		}
		
		public ArgumentDetails AddSwitches(string case_sensitive_switches, string case_insensitive_switches)
		{
			Switches.AddRange(ArgumentSwitch.CreateList(case_sensitive_switches, case_insensitive_switches));
			return this;
		}

		/// <summary>
		/// Moves switches with case-sensitive comparisons ahead of the rest, keeping the order
		/// within each group, and replaces the list instance.
		/// </summary>
		public ArgumentDetails SortSwitches()
		{
			var exact_switches = Switches.Where(arg_switch => arg_switch.Comparison == StringComparison.CurrentCulture || arg_switch.Comparison == StringComparison.InvariantCulture || arg_switch.Comparison == StringComparison.Ordinal);
			Switches = exact_switches.Concat(Switches.Except(exact_switches)).ToList();
			return this;
		}

		public ArgumentDetails And(string switch_text)
		{
			AddSwitch(new ArgumentSwitch(switch_text, StringComparison.CurrentCultureIgnoreCase));
			return SortSwitches();
		}

		public ArgumentDetails AndExact(string switch_text)
		{
			AddSwitch(new ArgumentSwitch(switch_text, StringComparison.CurrentCulture));
			return SortSwitches();
		}

		/// <summary>
		/// Throws unless MinParameters is already positive, so mandatory parameters must be added
		/// before this call.
		/// </summary>
		public ArgumentDetails CanBeSwitchless(int switchless_priority = 100)
		{
			if (switchless_priority < 1)
			{
				throw new ArgumentOutOfRangeException(nameof(switchless_priority), "switchless_priority must be greater than 0");
			}
			if (MinParameters < 1)
			{
				throw new ArgumentOutOfRangeException(nameof(MinParameters), "MinParameters must be greater than 0");
			}
			SwitchlessPriority = switchless_priority;
			return this;
		}

		public ArgumentDetails WithOptionalParameter(string? parameter_name = null)
		{
			// -1 means unlimited, so adding an optional parameter leaves the maximum unbounded.
			if (MaxParameters >= 0)
			{
				MaxParameters++;
			}
			if (parameter_name != null)
			{
				ParameterNames.Add(parameter_name);
			}
			return this;
		}

		public ArgumentDetails WithMandatoryParameter(string? parameter_name = null)
		{
			// If adding the optional part throws, the raised minimum is undone so MinParameters
			// and MaxParameters stay in step.
			try
			{
				MinParameters++;
				return WithOptionalParameter(parameter_name);
			}
			catch
			{
				MinParameters--;
				throw;
			}
		}

		public ArgumentDetails(string id = "", IEnumerable<ArgumentSwitch>? switches = default, string help_description = "", string help_category = "", int min_parameters = 0, int max_parameters = 0, IEnumerable<string>? parameter_names = default, int switchless_priority = 0, bool show_in_help = true)
		{
			Id = id;
			Switches = switches?.ToList() ?? new List<ArgumentSwitch>();
			HelpDescription = help_description;
			HelpCategory = help_category;
			ShowInHelp = show_in_help;
			// Negative minimums clamp to 0, and any maximum below -1 clamps to -1, the unbounded
			// marker.
			MinParameters = Math.Max(0, min_parameters);
			MaxParameters = Math.Max(-1, max_parameters);
			ParameterNames = parameter_names?.ToList() ?? new List<string>();
			// Names given without counts fix both counts to the number of names; for example, two
			// names give exactly two parameters.
			if (ParameterNames.Count > 0 && MinParameters == 0 && MaxParameters == 0)
			{
				MinParameters = ParameterNames.Count;
				MaxParameters = ParameterNames.Count;
			}
			// A positive minimum with no maximum is treated as unbounded.
			if (MinParameters > 0 && MaxParameters == 0)
			{
				MaxParameters = -1;
			}
			SwitchlessPriority = switchless_priority;
			Values = new List<string>();
			Provided = false;
			ProvidedInvalid = false;
		}

		/// <summary>
		/// True when any switch matches any argument, wherever that argument sits.
		/// </summary>
		public bool Mentioned(IEnumerable<string> args)
		{
			return Switches.Any(s => args.Any(a => s.Matches(a)));
		}

		public string ParameterNameHelp
		{
			get
			{
				string missing_param_name;

				// Arguments that take no parameters have no usage fragment.
				if (MinParameters == 0 && MaxParameters == 0)
				{
					return string.Empty;
				}
				
				int param_name_count = ParameterNames.Count() + 1;

				// Counts mandatory parameters that have no name; generated names are numbered from
				// ParameterNames.Count + 1.
				int param_names_left = MinParameters - ParameterNames.Count();
				
				// special case: if there's only one optional parameter, adjust the number of params missing to 1
				if (MaxParameters - 1 == MinParameters)
				{
					param_names_left = MaxParameters - ParameterNames.Count();
				}

				// if there's one parameter, set this to 1 no matter what
				if (param_name_count == 1 && param_names_left < 0)
				{
					param_names_left = 1;
				}
				
				List<string> usage_param_names = new(ParameterNames);
				int starting_number = 0;
				if (usage_param_names.Count > 0)
				{
					missing_param_name = usage_param_names.Last();
					// A trailing number on the last name, as in "file2", gives the base name for
					// generated entries and shifts starting_number, which labels the final bounded
					// tail.
					var last_num_text = Regex.Match(missing_param_name, @"\d+$").Value;
					if (string.IsNullOrEmpty(last_num_text))
					{
						// the last name has no number, so number it 1 when more parameters can follow
						if (MaxParameters < 0 || MaxParameters > usage_param_names.Count)
						{
							usage_param_names[usage_param_names.Count - 1] = missing_param_name + "1";
						}
						starting_number = usage_param_names.Count - 1;
					}
					else
					{
						// existing name has a number, use it
						missing_param_name = missing_param_name.Substring(0, missing_param_name.Length - last_num_text.Length);
						starting_number = usage_param_names.Count - int.Parse(last_num_text);
						if (string.IsNullOrEmpty(missing_param_name))
						{
							missing_param_name = "value";
						}
					}
				}
				else
				{
					missing_param_name = "value";
				}

				// fill out missing params with number stuff for current default name
				if (param_names_left > 0)
				{
					// Union appends generated names such as "value1" and "value2" and drops any
					// that duplicate an existing name.
					usage_param_names = usage_param_names.Union(Enumerable.Range(param_name_count, param_names_left).Select(i => missing_param_name + i.ToString())).ToList();
				}

				// now add breakets
				for (int i = 0; i < usage_param_names.Count; i++)
				{
					if (i < MinParameters)
					{
						usage_param_names[i] = "{" + usage_param_names[i] + "}";
					}
					else
					{
						// this should mean 0 -> (MinParameters - 1) indexes are SHOULD ALWAYS be mandatory
						// and since a zero count switch would immediately be greater than MinParameters, we
						// know this is an optinonal param
						usage_param_names[i] = "[" + usage_param_names[i] + "]";
					}
				}

				// now add unbounded parameter if exists
				if (MaxParameters == -1)
				{
					usage_param_names.Add("... [" + missing_param_name + "N]");
				}
				else if (MaxParameters > usage_param_names.Count)
				{
					usage_param_names.Add("... [" + missing_param_name + (MaxParameters - starting_number).ToString() + "]");
				}


				return " " + string.Join(" ", usage_param_names);
			}
		}
	}
}
