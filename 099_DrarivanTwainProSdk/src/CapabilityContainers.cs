/*
 * Holds the shapes a TWAIN capability value can take, as plain objects that all carry the
 * capability number: a single value (float, string or frame), a range, an array and an
 * enumeration. The Enum constructors convert an enum member to that number. The internal methods
 * let the library fill the parts callers can only read, such as a range's step and default or an
 * enumeration's list and current value. The constant classes give the worker's container type
 * numbers and its success code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Drarivan.TwainProSdk
{
	/// <summary>Kinds of capability container the TWAIN source reports, valued as the source numbers them.</summary>
	internal static class CapabilityContainerType
	{
		public const int MTWAIN_CONTAINER_TYPE_ARRAY = 3;
		public const int MTWAIN_CONTAINER_TYPE_ENUM = 4;
		public const int MTWAIN_CONTAINER_TYPE_ONEVALUE = 5;
		public const int MTWAIN_CONTAINER_TYPE_RANGE = 6;
	}

	/// <summary>Result codes of the TWAIN worker.</summary>
	internal static class ReturnCode
	{
		public const int MTWAIN_SUCCESS = 0;
	}

	/// <summary>
	/// The value or values of one capability of a TWAIN source. Capability numbers from 100 on are
	/// advanced (custom) capabilities.
	/// </summary>
	public abstract class CapabilityContainer
	{
		/// <summary>
		/// The Capability enum's members run from 0 to 30, so none of them counts as advanced; only
		/// numbers of 100 or more do.
		/// </summary>
		private const int FIRST_ADVANCED_CAPABILITY = 100;

		protected CapabilityContainer(int capability)
		{
			Capability = capability;
		}

		public int Capability { get; }

		public bool IsUsingAdvancedCap() => Capability >= FIRST_ADVANCED_CAPABILITY;
	}

	/// <summary>A single value of a capability.</summary>
	public abstract class CapabilityContainerOneValue : CapabilityContainer
	{
		protected CapabilityContainerOneValue(int capability) : base(capability) { }
	}

	public class CapabilityContainerOneValueFloat : CapabilityContainerOneValue
	{
		public CapabilityContainerOneValueFloat(int capability) : base(capability) { }

		/// <summary>
		/// Convert.ToInt32 takes the enum member's numeric value, so Capability.IcapBrightness
		/// becomes 16. A member whose value does not fit in an int throws OverflowException.
		/// </summary>
		public CapabilityContainerOneValueFloat(Enum capability) : base(Convert.ToInt32(capability)) { }

		public float Value { get; set; }
	}

	public class CapabilityContainerOneValueString : CapabilityContainerOneValue
	{
		public CapabilityContainerOneValueString(int capability) : base(capability) { }

		public CapabilityContainerOneValueString(Enum capability) : base(Convert.ToInt32(capability)) { }

		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string Value { get; set; } = string.Empty;
	}

	public class CapabilityContainerFrame : CapabilityContainerOneValue
	{
		public CapabilityContainerFrame(int capability) : base(capability) { }

		public CapabilityContainerFrame(Enum capability) : base(Convert.ToInt32(capability)) { }

		public RectangleF Value { get; set; }
	}

	/// <summary>A value with its allowed minimum, maximum and step, and the source's default.</summary>
	public class CapabilityContainerRange : CapabilityContainer
	{
		public CapabilityContainerRange(int capability) : base(capability) { }

		public CapabilityContainerRange(Enum capability) : base(Convert.ToInt32(capability)) { }

		public float Value { get; set; }
		public float Minimum { get; set; }
		public float Maximum { get; set; }
		/// <summary>
		/// Step and Default are set only through SetStep and SetDefault, while callers can set
		/// Value, Minimum and Maximum directly. Nothing here keeps Value between Minimum and
		/// Maximum.
		/// </summary>
		public float Step { get; private set; }
		public float Default { get; private set; }

		internal void SetStep(float step) => Step = step;

		internal void SetDefault(float value) => Default = value;
	}

	/// <summary>A list of values.</summary>
	public class CapabilityContainerArray : CapabilityContainer
	{
		public CapabilityContainerArray(int capability) : base(capability) { }

		public CapabilityContainerArray(Enum capability) : base(Convert.ToInt32(capability)) { }

		/// <summary>
		/// Null until Initialize is called.
		/// </summary>
		public List<CapabilityContainerOneValue> Values { get; private set; }

		internal void Initialize() => Values = new List<CapabilityContainerOneValue>();
	}

	/// <summary>The values the source allows, with the current and the default one.</summary>
	public class CapabilityContainerEnum : CapabilityContainer
	{
		public CapabilityContainerEnum(int capability) : base(capability) { }

		public CapabilityContainerEnum(Enum capability) : base(Convert.ToInt32(capability)) { }

		/// <summary>
		/// Values stays null until InitializeCollection is called, and CurrentValue and
		/// DefaultValue stay null until one of the InitializeProperties overloads is called.
		/// </summary>
		public List<CapabilityContainerOneValue> Values { get; private set; }

		public CapabilityContainerOneValue CurrentValue { get; private set; }

		public CapabilityContainerOneValue DefaultValue { get; private set; }

		internal void InitializeCollection() => Values = new List<CapabilityContainerOneValue>();

		/// <summary>
		/// The overload, chosen by the value type, picks the container: a RectangleF gives two
		/// CapabilityContainerFrame objects, a float two CapabilityContainerOneValueFloat, and a
		/// string two CapabilityContainerOneValueString. All carry this capability's number, and
		/// each call replaces both earlier values.
		/// </summary>
		internal void InitializeProperties(RectangleF current, RectangleF default_value)
		{
			CurrentValue = new CapabilityContainerFrame(Capability) { Value = current };
			DefaultValue = new CapabilityContainerFrame(Capability) { Value = default_value };
		}

		internal void InitializeProperties(float current, float default_value)
		{
			CurrentValue = new CapabilityContainerOneValueFloat(Capability) { Value = current };
			DefaultValue = new CapabilityContainerOneValueFloat(Capability) { Value = default_value };
		}

		internal void InitializeProperties(string current, string default_value)
		{
			CurrentValue = new CapabilityContainerOneValueString(Capability) { Value = current };
			DefaultValue = new CapabilityContainerOneValueString(Capability) { Value = default_value };
		}
	}

	/// <summary>The caption the source shows while it scans, and its font.</summary>
	public class Caption : IDisposable
	{
		private readonly IntPtr _twainDeviceId;

		internal Caption(IntPtr twain_device_id)
		{
			_twainDeviceId = twain_device_id;
		}

		/// <summary>
		/// Text and Font are plain stored values: setting them makes no worker call here, and
		/// Dispose releases nothing.
		/// </summary>
		public string Text { get; set; } = string.Empty;

		public Font Font { get; set; } = SystemFonts.DefaultFont;

		public void Dispose()
		{
		}
	}
}
