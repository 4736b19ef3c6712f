/*
 * Carries the previous and new AutoResizeType of an auto-resize change to event handlers as
 * read-only values. Both default to CropImage when the public constructor is used; the internal
 * constructor copies them from an AutoSizeChangedEventInfo.
 */
using System;

namespace Drarivan.ImagXpressSdk
{
    public class AutoResizeChangedEventArgs : EventArgs
    {
		#region "Private Variables"

        private AutoResizeType _oldValue = AutoResizeType.CropImage;
        private AutoResizeType _newValue = AutoResizeType.CropImage;
		#endregion

		#region "Public Properties"

        public AutoResizeChangedEventArgs()
		{}

        internal AutoResizeChangedEventArgs(AutoSizeChangedEventInfo eventInfo)
		{
			_newValue = eventInfo.newValue;
			_oldValue = eventInfo.oldValue;
		}

        public AutoResizeType NewValue
		{
			get
			{
				return this._newValue;
			}
		}
        
        public AutoResizeType OldValue
		{
			get
			{
				return this._oldValue;
			}
		}
		#endregion
	}
}
