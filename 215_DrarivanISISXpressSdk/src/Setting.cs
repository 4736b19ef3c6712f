using System;
using System.Runtime.InteropServices;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>Deals with properties of the scanner that have an individual value.
    /// </summary>
    /// <remarks>Access is through the <see cref="Scanner">Scanner</see> object's Setting property.</remarks>
    public class Setting
    {
        #region "member variables"

        private IntPtr ISISid;

        #endregion "member variables"

        #region "property/object/variable/method construction/destruction"

        ///Constructor
        public Setting(IntPtr instanceId)
        {
            ISISid = instanceId;
        }
        #endregion "property/object/variable/method construction/destruction"

        #region "public properties"

        /// <summary>Sets or gets the setting supported by the object.</summary>
        /// <remarks>Properties which refer to this setting will operate on this setting.</remarks>
        /// <exception cref="SettingUnavailableException">No setting has been selected.</exception>
        public ScanSettingInfo ScanSetting
        {
            get
            {
                int lclSettingIdentifier;
                int status = WorkerImports.WrkrGetScanSetting(ISISid, out lclSettingIdentifier);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return (ScanSettingInfo)lclSettingIdentifier;
            }
            set
            {
                // The selected setting determines what DataType, the value properties and the list
                // members below refer to, so it must be set first.
                int status = WorkerImports.WrkrPutScanSetting(ISISid, (int)value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>
        /// Sets or gets the advanced setting identifier, used for scanner settings not covered by the predefined list of settings.
        /// </summary>
        /// <exception cref="SettingUnavailableException">No setting has been selected.</exception>
        public int Advanced
        {
            get
            {
                int value;
                int status = WorkerImports.WrkrGetAdvanced(ISISid, out value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return value;
            }
            set
            {
                int status = WorkerImports.WrkrPutAdvanced(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>Returns a value indicating the data type of the current setting's choices.</summary>
        /// <exception cref="SettingUnavailableException">No setting has been selected.</exception>
        public DataTypeInfo DataType
        {
            get
            {
                int lclScanChoiceType;
                int status = WorkerImports.WrkrGetScanChoiceType(ISISid, out lclScanChoiceType);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return (DataTypeInfo)lclScanChoiceType;
            }
        }

        /// <summary>Returns a true or false value indicating whether the current setting is supported by the driver.</summary>
        /// <exception cref="SettingUnavailableException">No setting has been selected.</exception>
        public bool Supported
        {
            get
            {
                bool lclIsSupported;
                int status = WorkerImports.WrkrGetSettingSupported(ISISid, out lclIsSupported);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclIsSupported;
            }
        }

        /// <summary>Gets or sets the current value of the setting if it refers to a string value.</summary>
        /// <exception cref="DataTypeMismatchException">Current setting does not reference a string value.</exception>
        /// <exception cref="SettingUnavailableException">No string value has been selected.</exception>
        public string StringValue
        {
            get
            {
                IntPtr lclString;
                int status = WorkerImports.WrkrGetScanSettingAscii(ISISid, out lclString);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return Marshal.PtrToStringAnsi(lclString);
            }
            set
            {

                int status = WorkerImports.WrkrPutScanSettingAscii(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>Gets or sets the current value of the setting if it refers to an enumerated/long value.</summary>
        /// <exception cref="DataTypeMismatchException">Current setting does not reference a value list of type long.</exception>
        /// <exception cref="SettingUnavailableException">The list item is undefined or the current object value is undefined.</exception>
        /// <exception cref="InvalidValueException">The new value is not equal to one of the permitted values in the selection list.</exception>
        public int LongValue
        {
            get
            {
                int lclLongValue;
                int status = WorkerImports.WrkrGetScanSettingLong(ISISid, out lclLongValue);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclLongValue;
            }
            set
            {
                int status = WorkerImports.WrkrPutScanSettingLong(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>Gets or sets the current value of the setting if it refers to a rational value.</summary>
        /// <exception cref="DataTypeMismatchException">Current setting does not reference a rational value.</exception>
        /// <exception cref="SettingUnavailableException">No setting has been selected.</exception>
        /// <exception cref="InvalidValueException">Value exceeds the limits imposed by the scanner driver.</exception>
        public RationalType RationalValue
        {
            get
            {
                // The 0/0 starting value is overwritten with whatever the worker returns, even
                // after a failed status if the error handler does not throw.
                RationalType lclValue = new RationalType(0, 0);
                int lclNumerator;
                int lclDenominator;
                int status = WorkerImports.WrkrGetRational(ISISid, out lclNumerator, out lclDenominator);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                lclValue.Numerator = lclNumerator;
                lclValue.Denominator = lclDenominator;
                return lclValue;
            }
            set
            {
                // Numerator and denominator are long in RationalType but are cast to int here;
                // values outside the int range are truncated. A null value throws before the
                // worker is called.
                int status = WorkerImports.WrkrPutRational(ISISid, (int)value.Numerator, (int)value.Denominator);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }
        #endregion "public properties"

        #region "public methods"

        /// <summary>
        /// Gets the step size of the current rational range setting.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a rational range.</exception>
        public RationalType RationalStep()
        {
            RationalType lclValue = new RationalType(0, 0);
            int lclNumerator;
            int lclDenominator;
            int status = WorkerImports.WrkrGetRationalStep(ISISid, out lclNumerator, out lclDenominator);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            lclValue.Numerator = lclNumerator;
            lclValue.Denominator = lclDenominator;
            return lclValue;
        }

        /// <summary>
        /// Gets the default long value of the current setting.
        /// </summary>
        /// <param name="index">Index value for setting type. Use 0.</param>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a long list.</exception>
        public int LongDefault(int index)
        {
            // The name has no bearing on what is returned: the value is the default long for the
            // given index.
            int outsideLineCount = 0;
            int status = WorkerImports.WrkrGetScanSettingLongDefault(ISISid, out outsideLineCount, index);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            return outsideLineCount;
        }

        /// <summary>
        /// Gets the default long value of the current setting.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a long list.</exception>
        public int LongDefault()
        {
            // Index 0 is the value the documentation recommends.
            return LongDefault(0);
        }

        /// <summary>Gets the default string value of the current setting.</summary>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a string value.</exception>
        /// <exception cref="SettingUnavailableException">No string value has been selected.</exception>
        public string StringDefault()
        {
            IntPtr lclReturn;

            int status = WorkerImports.WrkrGetScanSettingAsciiDefault(ISISid, out lclReturn);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            return Marshal.PtrToStringAnsi(lclReturn);
        }

        /// <summary>
        /// Gets the default rational value of the current setting.
        /// </summary>
        /// <param name="index">Index value for setting type. Use 0.</param>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a rational list.</exception>
        public RationalType RationalDefault(int index)
        {
            RationalType lclValue = new RationalType(0, 0);
            int lclNumerator;
            int lclDenominator;
            int status = WorkerImports.WrkrGetRationalDefault(ISISid, out lclNumerator, out lclDenominator, index);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            lclValue.Numerator = lclNumerator;
            lclValue.Denominator = lclDenominator;
            return lclValue;
        }

        /// <summary>
        /// Gets the default rational value of the current setting.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a rational list.</exception>
        public RationalType RationalDefault()
        {
            // This also defaults the index to 0.
            return RationalDefault(0);
        }
        #endregion "public methods"

        /// <summary>Returns the minimum allowable value for current long value type as defined by the driver.</summary>
        /// <exception cref="DataTypeMismatchException">Current setting does not refer to a range of type long.</exception>
        /// <exception cref="SettingUnavailableException">No long range has been selected.</exception>
        public int RangeMinimumLong
        {
            get
            {
                int lclSetting;
                int status = WorkerImports.WrkrGetScanChoiceMin(ISISid, out lclSetting);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclSetting;
            }
        }

        /// <summary>Returns the maximum allowable value for current long value type as defined by the driver.</summary>
        /// <exception cref="DataTypeMismatchException">Current setting does not refer to a range of type long.</exception>
        /// <exception cref="SettingUnavailableException">No long range has been selected.</exception>
        public int RangeMaximumLong
        {
            get
            {
                int lclSetting;
                int status = WorkerImports.WrkrGetScanChoiceMax(ISISid, out lclSetting);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclSetting;
            }
        }

        /// <summary>
        /// Returns the lowest value within the rational range.
        /// Dividing the numerator by the denominator gives the rational value.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a rational range.</exception>
        public RationalType RangeMinimumRational()
        {
            RationalType lclValue = new RationalType(0, 0);
            int lclNumerator;
            int lclDenominator;
            int status = WorkerImports.WrkrGetRangeMinimumRational(ISISid, out lclNumerator, out lclDenominator);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            lclValue.Numerator = lclNumerator;
            lclValue.Denominator = lclDenominator;
            return lclValue;
        }

        /// <summary>
        /// Returns the highest value within the rational range.
        /// Dividing the numerator by the denominator gives the rational value.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">The object is not associated with a rational range.</exception>
        public RationalType RangeMaximumRational()
        {
            RationalType lclValue = new RationalType(0, 0);
            int lclNumerator;
            int lclDenominator;
            int status = WorkerImports.WrkrGetRangeMaximumRational(ISISid, out lclNumerator, out lclDenominator);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            lclValue.Numerator = lclNumerator;
            lclValue.Denominator = lclDenominator;
            return lclValue;
        }
        /// <summary>
        /// Returns the number of <see cref="ListIndex">items in the selection list</see>.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list.</exception>
        public int ListCount
        {
            get
            {
                int lclScanNumChoices;
                int status = WorkerImports.WrkrGetScanNumChoices(ISISid, out lclScanNumChoices);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclScanNumChoices;
            }
        }

        /// <summary>Sets the current item of the selection list.</summary>
        /// <remarks>The index cannot be read back; reading it reports an error and returns -1.</remarks>
        /// <exception cref="DataTypeMismatchException">The current object reference is not a selection list.</exception>
        /// <exception cref="SettingUnavailableException">No selection list item has been selected.</exception>
        public int ListIndex
        {
            get
            {
                // Reading always reports error 10005 and returns -1, because the worker offers no
                // getter for the list index.
                ErrorHandler.HandleIsisError(10005, ISISid);
                return -1;

            }
            set
            {
                int status = WorkerImports.WrkrSetListIndex(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>
        /// Gets a string value from the object <see cref="ListIndex">selected item</see>. Does not change the current object <see cref="ListIndex">ListIndex</see> value.
        /// </summary>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list.</exception>
        /// <exception cref="NotInAListException">Current setting is not in the list.</exception>
        /// <exception cref="SettingUnavailableException">No string value has been selected.</exception>
        public string ListString()
        {
            IntPtr lclReturn;
            int status = WorkerImports.WrkrGetScanChoiceAscii(ISISid, out lclReturn);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            return Marshal.PtrToStringAnsi(lclReturn);
        }

        /// <summary>
        /// Gets the string value from the item at index in the list. Sets the current <see cref="ListIndex">ListIndex</see> to index.
        /// </summary>
        /// <param name="index">Selects the item in the list from which the string value result will be produced.</param>
        /// <exception cref="ListRangeException">Index parameter is out of the range of the list.</exception>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list.</exception>
        /// <exception cref="NotInAListException">Current setting is not in the list.</exception>
        /// <exception cref="SettingUnavailableException">No string value has been selected.</exception>
        public string ListString(int index)
        {
            // This overload changes the current list index as a side effect; later calls to the
            // parameterless List methods read this item.
            ListIndex = index;
            return ListString();
        }

        /// <summary>Gets the selection list item at the object ListIndex</summary>
        /// <exception cref="ListRangeException">Index parameter is out of the range of the list.</exception>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list or is not a long value.</exception>
        /// <exception cref="SettingUnavailableException">No current selection list item.</exception>
        /// <exception cref="NotInAListException">Current setting is not in the list.</exception>
        public int ListLong()
        {
            int lclLongValue;
            int status = WorkerImports.WrkrGetScanChoiceLong(ISISid, out lclLongValue);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            return lclLongValue;
        }

        /// <summary>Gets the selection list item at index.</summary>
        /// <param name="index">Selects the item in the list from which the long value result will be produced.</param>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list or is not a long value.</exception>
        /// <exception cref="SettingUnavailableException">No current selection list item.</exception>
        /// <exception cref="NotInAListException">Current setting is not in the list.</exception>
        /// <exception cref="ListRangeException">Index parameter is out of the range of the list.</exception>
        public int ListLong(int index)
        {
            // This changes ListIndex as well.
            ListIndex = index;
            return ListLong();
        }
        /// <summary>
        /// Gets the rational value pointed to by the ListIndex.
        /// </summary>
        /// <remarks>Dividing numerator by denominator yields the rational value</remarks>
        /// <exception cref="ListRangeException">Index parameter is out of the range of the list.</exception>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list or is not a rational value.</exception>
        /// <exception cref="SettingUnavailableException">No current selection list item.</exception>
        /// <exception cref="NotInAListException">Current setting is not in the list.</exception>
        public RationalType ListRational()
        {
            RationalType lclValue = new RationalType(0, 0);
            int lclNumerator;
            int lclDenominator;
            int status = WorkerImports.WrkrGetScanChoiceRational(ISISid, out lclNumerator, out lclDenominator);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            lclValue.Numerator = lclNumerator;
            lclValue.Denominator = lclDenominator;
            return lclValue;
        }

        /// <summary>
        /// Gets the rational value pointed to by the index.
        /// </summary>
        /// <remarks>Dividing numerator by denominator yields the rational value.</remarks>
        /// <param name="index">Selects the item from the scanner settings list.</param>
        /// <exception cref="ListRangeException">Index parameter is out of the range of the list.</exception>
        /// <exception cref="DataTypeMismatchException">Current setting is not a selection list or is not a rational value.</exception>
        /// <exception cref="SettingUnavailableException">No current selection list item.</exception>
        /// <exception cref="NotInAListException">Current setting is not in the list.</exception>
        public RationalType ListRational(int index)
        {
            // This also changes ListIndex.
            ListIndex = index;
            return ListRational();
        }

        /// <summary>
        /// Query setting supported by the scanner's driver.
        /// </summary>
        /// <remarks>For advanced users. Returns the tags (IDs) of the settings supported by the driver; the memory used by the driver for the query is released before returning.</remarks>
        /// <exception cref="SequenceException">User interface not completed.</exception>
        /// <exception cref="IsisFunctionErrorException">Setting not supported.</exception>
        /// <exception cref="SettingInvalidForOperationException">Not valid for driver.</exception>
        public int[] SupportedTags()
        {
            IntPtr lclSupportedTags;
            uint lclSupportedTagCount;
            int status = WorkerImports.WrkrQuerySupportedTags(ISISid, out lclSupportedTags, out lclSupportedTagCount);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            // The tag count is a uint and is cast to int for the copy, so counts above
            // int.MaxValue are not handled.
            int[] lclSupportedTagsArray = new int[lclSupportedTagCount];
            // The tags are copied out before the release call, because the worker buffer must not
            // be read after it is released.
            Marshal.Copy(lclSupportedTags, lclSupportedTagsArray, 0, (int)lclSupportedTagCount);


            // The buffer is released only after a successful copy; if the copy throws, this call
            // is skipped.
            status = WorkerImports.WrkrReleaseSupportedTags(ISISid, ref lclSupportedTags);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            return lclSupportedTagsArray;
        }


    }
}
