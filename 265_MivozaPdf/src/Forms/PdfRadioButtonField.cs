using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents PDF form radio button field.
	/// </summary>
	public partial class PdfRadioButtonField : PdfField
	{
		/// <summary>
		/// Initializes new instance of the PdfRadioButtonField class.
		/// </summary>
		/// <param name="name">Field name.</param>
		public PdfRadioButtonField(string name)
			: base(name)
		{
			// The flags value 32768 sets bit 16, which marks this button field as a radio group.
			// /V starts as Off, so nothing is selected.
			_Initialize(name);

			this.Type = PdfFieldType.RadioButton;
			this.Dictionary[PdfNames.FT] = PdfNames.Btn;
			this.Dictionary[PdfNames.T] = new PdfCosString(name);
			this.Dictionary[PdfNames.V] = PdfNames.Off;
			this.Dictionary[PdfNames.Kids] = new PdfCosArray();
			this.Dictionary[PdfNames.Ff] = new PdfCosNumber(32768);
			this.IndirectReference = PdfIndirectReference.CreateReference(this.Dictionary);
		}

		#region Internal Menbers

		/// <summary>
		/// Initializes new instance of the PdfRadioButtonField class from existing dictionary.
		/// </summary>
		/// <param name="name">Field name.</param>
		/// <param name="dictionary">Existing dictionary.</param>
		/// <param name="createReference">Whether the field name is stored and a reference is created.</param>
		internal PdfRadioButtonField(string name, PdfCosDictionary dictionary, bool createReference) : base(name)
		{
            // The caller passes the dictionary. The name is stored and a reference is created only
            // when createReference is true.
            this._Initialize(name);

			this.Type = PdfFieldType.RadioButton;
			this.Dictionary = dictionary;
			if (createReference)
			{
                this.name = name;
                this.IndirectReference = PdfIndirectReference.CreateReference(this.Dictionary);
			}

            this._ExtractInternalAssets();
        }

		/// <summary>
		/// Gets or sets a value indicating whether clicking the selected button leaves it selected.
		/// </summary>
		public bool NoToggleToOff
		{
			get
			{
				// The value 16384 is bit 15 of the field flags.
				return (this._Flags & 16384) == 16384;
			}
			set
			{
				int _flags = this._Flags;
				if (value)
				{
					_flags |= 16384;
				}
				else
				{
					_flags &= ~16384;
				}
				this._Flags = _flags;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether buttons with the same export value are selected together.
		/// </summary>
		public bool RadiosInUnison
		{
			get
			{
				// The value 33554432 is bit 26 of the field flags.
				return (this._Flags & 33554432) == 33554432;
			}
			set
			{
				int _flags = this._Flags;
				if (value)
				{
					_flags |= 33554432;
				}
				else
				{
					_flags &= ~33554432;
				}
				this._Flags = _flags;
			}
		}

		/// <summary>
		/// Gets or sets the index of the selected radio button, or -1 when none is selected.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				int _selected = -1;

				// The index of the first checked widget is returned. This assumes every widget is
				// a PdfRadioButtonWidget, otherwise the cast throws.
				for (int count = 0; count < this.Widgets.Count; count++)
				{
					if (((PdfRadioButtonWidget)this.Widgets[count]).Checked)
					{
						_selected = count;
						break;
					}
				}

				return _selected;
			}
			set
			{
				if (value < -1 || value >= this.Widgets.Count)
				{
					throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex is out of range.");
				}

				// The value -1 clears every widget. Other values only check the chosen widget and
				// leave the others to the widget's own logic.
				if (value == -1)
				{
					this.Checked = false;
					return;
				}

				((PdfRadioButtonWidget)this.Widgets[value]).Checked = true;
			}
		}

		/// <summary>
		/// Gets or sets the export value of the selected radio button.
		/// </summary>
		internal string _SelectedValue
		{
			get
			{
				if (this.SelectedIndex != -1)
				{
					return ((PdfCheckWidget)this.Widgets[this.SelectedIndex]).ExportValue;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Null or "Off" clears the selection.
				if (value == null || value == "Off")
				{
					this.SelectedIndex = -1;
					return;
				}

				bool _found = false;

                for (int count = 0; count < this.Widgets.Count; count++)
                {
                    if (((PdfCheckWidget)this.Widgets[count]).ExportValue == value)
                    {
                        this.SelectedIndex = count;
                        _found = true;

                        break;
                    }
                }

				if (!_found)
				{
					// An unknown non-empty value throws an exception. An empty string clears the
					// selection instead.
					if (value != string.Empty)
					{
                        throw new ArgumentOutOfRangeException("SelectedValue", "Field \"" + this.Name + "\" does not contain the value \"" + value + "\"");
                    }
                    this.SelectedIndex = -1;
				}
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether radio button is checked.
		/// </summary>
		public bool Checked
		{
			get
			{
				bool _checked = false;

				for (int count = 0; count < this.Widgets.Count; count++)
				{
                    PdfRadioButtonWidget _radioButton = (PdfRadioButtonWidget)this.Widgets[count];

                    _checked = _checked || _radioButton.Checked;
                }

				return _checked;
			}
			set
			{
                for (int count = 0; count < this.Widgets.Count; count++)
                {
                    ((PdfRadioButtonWidget)this.Widgets[count]).Checked = value;
                }
            }
        }

		/// <summary>
		/// Gets the field value object.
		/// </summary>
		protected override object GetFieldValue()
		{
			for (int count = 0; count < this.Widgets.Count; count++)
			{
                PdfRadioButtonWidget _radioButton = (PdfRadioButtonWidget)this.Widgets[count];
                if (_radioButton.Checked)
				{
					return _radioButton.ExportValue;
				}
			}

			// With nothing checked, the result is an empty string, not null.
			return "";
		}

		/// <summary>
		/// Sets the field value object.
		/// </summary>
		/// <param name="value">Field value.</param>
		protected override void SetFieldValue(object value)
		{
			if (value == null)
			{
				this.Checked = false;
				return;
			}

			// A bool checks or clears all widgets. Any other value is matched as text against
			// export values, and an unmatched value leaves everything cleared.
			if (value.GetType() == typeof(bool))
			{
				this.Checked = (bool)value;
				return;
			}

            string _checkval = value.ToString();

			this.Checked = false;
			for (int count = 0; count < this.Widgets.Count; count++)
			{
				PdfRadioButtonWidget _radioButton = (PdfRadioButtonWidget)this.Widgets[count];
				if (_radioButton.ExportValue == _checkval)
				{
					_radioButton.Checked = true;
					return;
				}
			}
		}

		/// <summary>
		/// Sets the field default value object.
		/// </summary>
		/// <param name="value">Default value</param>
		protected override void SetFieldDefaultValue(object value)
		{
			// This is a reference comparison against the current value, so a new string equal to
			// the value still writes /DV.
			if (value != this.Value)
			{
                string _val = value != null ? value.ToString() : "";

                this.Dictionary[PdfNames.DV] = new PdfCosName(_val);
			}
        }

        /// <summary>
        /// Imports the value and flags of the field from FDF field data.
        /// </summary>
        internal override void ImportFdfData(CommandHelper fieldData)
        {
            bool _readOnly = this.ReadOnly;

            // ReadOnly is lifted while the value is set, and restored before the base import runs.
            this.ReadOnly = false;

            if (fieldData.Value.Length > 0)
            {
                // A leading slash, as in a name value like "/Yes", is stripped before matching.
                int _index = fieldData.Value.StartsWith("/") ? 1 : 0;

                this._SelectedValue = fieldData.Value.Substring(_index);
            }

            this.ReadOnly = _readOnly;

            base.ImportFdfData(fieldData);

            // A full Ff value takes precedence and ends the import. Otherwise SetFf and then ClrFf
            // are applied, so ClrFf wins when both are present. The long.MaxValue value means
            // absent.
            if (fieldData.Ff != long.MaxValue)
            {
                this.NoToggleToOff = (fieldData.Ff & 16384) == 16384;

                return;
            }

            if (fieldData.SetFf != long.MaxValue)
            {
                this.NoToggleToOff = this.NoToggleToOff || (fieldData.SetFf & 16384) == 16384;
            }

            if (fieldData.ClrFf != long.MaxValue)
            {
                this.NoToggleToOff = this.NoToggleToOff && (fieldData.ClrFf & 16384) != 16384;
            }
        }

        /// <summary>
        /// Imports the value of the field from XFDF field data.
        /// </summary>
        internal override void ImportXfdfData(MemoryScope fieldData)
        {
            bool _readOnly = this.ReadOnly;
            this.ReadOnly = false;

            this._SelectedValue = fieldData.Value;

            this.ReadOnly = _readOnly;
        }

        #endregion Internal Menbers
    }
}
