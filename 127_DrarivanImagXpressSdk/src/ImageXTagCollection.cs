using System;
using System.Collections;
using System.Globalization;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Summary description for ImageXTagCollection.
	/// </summary>
	public class ImageXTagCollection : CollectionBase, IDisposable
	{
		private bool disposed;
		private object lockThis = new object();

		//dirty: indicates collection has changed.
		private bool _dirty;

		/// <summary>
		/// constructor for creating empty tag collection.
		/// </summary>
		public ImageXTagCollection()
		{
		}

		/// <summary>
		/// constructor to duplicate a tag collection.
		/// </summary>
		public ImageXTagCollection(ImageXTagCollection copytag)
		{
			if (copytag == null)
				return;
			// Tags are added in source order without the replacement check, and Dirty stays false.
			// A null source gives an empty collection.
			foreach (ImageXTag t in copytag)
				List.Add(t);
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~ImageXTagCollection()
		{
			Dispose();
		}

		/// <summary>
		/// properties.
		/// </summary>
		internal bool Dirty
		{
			get
			{
				return _dirty;
			}
			set
			{
				_dirty = value;
			}
		}

		/// <summary>
		/// True when the collection itself changed or any tag reports IsTagModified; the scan stops
		/// at the first modified tag.
		/// </summary>
		internal bool IsDirty
		{
			get
			{
				bool bIsDirty = Dirty;
				if (!bIsDirty)
				{
					foreach (object p in List)
					{
						bIsDirty = ((ImageXTag)p).IsTagModified;
						if (bIsDirty)
							break;
					}
				}
				return bIsDirty;
			}
		}

        /// <summary>
        /// add an imageXtag to tag collection.
        /// </summary>
        public int Add(ImageXTag tag)
        {
            //remove a tag if the tag exists with same number and level.
            ImageXTag tag1 = GetTagInternal(tag.TagNumber, tag.TagLevel);
            // Keeps at most one tag per number and level: the old tag is removed and the new one
            // is appended at the end, so it does not take the old position. It is marked modified
            // so IsDirty reports the replacement.
            if (tag1 != null)
            {
                Remove(tag1);
                tag.IsTagModified = true;
            }

            //indicate the state of collection is Dirty.
            Dirty = true;

            return List.Add(tag);
        }

        /// <summary>
        /// add an imageXtag to tag collection in new way
        /// </summary>
        internal int NewAdd(ImageXTag tag)
        {
            //remove a tag if the tag exists with same number and level.
            ImageXTag tag1 = GetTagInternal(tag.TagNumber, tag.TagLevel);
            if (tag1 != null)
            {
                Remove(tag1);
                tag.IsTagModified = true;
            }

            //indicate the state of collection is Dirty.
            Dirty = true;

            return List.Add(tag);
        }

		/// <summary>
		/// override the Item property.
		/// </summary>
		public ImageXTag this[int index]
		{
			get
			{
                if (index > Count - 1 || index < 0)
                {
                    throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0}", index));
                }
                return (ImageXTag)List[index];
			}
			set
			{
                if (index > Count - 1 || index < 0)
                {
                    throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0}", index));
                }

                ImageXTag tag1 = GetTagInternal(value.TagNumber, value.TagLevel);
                if (tag1 != null)
                {
                    int pos = IndexOf(tag1);
                    if (pos != index)
                    {
                        Remove(tag1);
                        if (pos >= 0 && pos < index)
                            index--;
                    }
                    value.IsTagModified = true;
                }
                Dirty = true;
                List[index] = value;
			}
		}

		/// <summary>
		/// get imagextag from tag number and tag level.
		/// </summary>
		public ImageXTag GetTag(int TagNumber, byte level)
		{
			ImageXTag tg = null;
			if (Count == 0)
			{
				ErrorHandler.HandleError(typeof(ImageX), Result.ErrorTagNotFound);
			}

			for (int i = 0; i < Count; i++)
			{
				tg = (ImageXTag)List[i];
				if (tg.TagNumber == TagNumber && tg.TagLevel == level)
				{
					return tg;
				}
			}

            // Reports ErrorTagNotFound through ErrorHandler on an empty collection or when nothing
            // matches; GetTagInternal returns null instead and never reports.
            ErrorHandler.HandleError(typeof(ImageX), Result.ErrorTagNotFound);
			return tg;
		}

        /// <summary>
        /// get imagextag from tag number and tag level.
        /// </summary>
        internal ImageXTag GetTagInternal(int TagNumber, byte level)
        {
            bool bflag = false;
            ImageXTag tg = null;
            if (Count != 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    tg = (ImageXTag)List[i];
                    if (tg.TagNumber == TagNumber && tg.TagLevel == level)
                    {
                        bflag = true;
                        break;
                    }
                }
            }
            if (!bflag)
            {
                return null;
            }
            return tg;
        }

		/// <summary>
		/// remove a tag according to number and level.
		/// </summary>
		public void RemoveTag(int TagNumber, byte level = 0)
		{
			for (int i = 0; i < Count; i++)
			{
				ImageXTag tg = (ImageXTag)List[i];
				// Only the first tag with this number and level is removed.
				if (tg.TagNumber == TagNumber && tg.TagLevel == level)
				{
					Dirty = true;
                    List.RemoveAt(i);
					return;
				}
			}			

			ErrorHandler.HandleError(typeof(ImageX), Result.ErrorTagNotFound);
		}

		/// <summary>
		/// remove tag from tag collection.
		/// </summary>
		public void RemoveAt(int index)
		{
            if (index > Count - 1 || index < 0)
            {
                throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0}", index));
            }
            
            Dirty = true;
            List.RemoveAt(index);
		}

		/// <summary>
		/// remove all the tags in the collection.
		/// </summary>
		public new void Clear()
		{
			int count = Count;
			switch (count)
			{
				// Dirty is set and base.Clear runs in every case, even when the collection was
				// already empty.
				case 0:
                    Dirty = true;
					base.Clear();
					break;
				case 1:
					RemoveAt(0);
                    goto case 0;
				default:
					// Removes from the last index down so every RemoveAt gets a valid index. With
					// three tags it removes indexes 2, 1, then 0.
					for (int i = count; i > 0; i--)
					{
						RemoveAt(i - 1);
					}
					
                    goto case 0;
			}
		}
		
		/// <summary>
		/// remove all the tags in the collection.
		/// </summary>
		internal void Clear(bool bDirty)
		{
			Clear();
			// Clear always sets Dirty to true, so the flag is set afterwards; Clear(false) leaves
			// an emptied collection clean.
			Dirty = bDirty;
		}
		/// <summary>
		/// insert tag in specific index of collection.
		/// </summary>
		public void Insert(int index, ImageXTag tag)
		{
			int count = Count;

			// An index at or past Count does nothing, so Insert cannot append; use Add for that.
			if (index >= count)
				return;

            Dirty = true;
            List.Insert(index, tag);
		}

		/// <summary>
		/// remove tag from tag collection.
		/// </summary>
		public void Remove(ImageXTag tag)
		{
			int count = Count;
			int i = 0;
			// Matches by the == operator on the tag, not by number and level. A tag that is not
			// found is ignored and leaves Dirty unchanged.
			for (; (i < count && this[i] != tag); i++)
			{
			}

            if (i >= count)
                return;

            Dirty = true;

			RemoveAt(i);
		}
		
        /// <summary>
        /// look for a specific tag.
        /// </summary>
        public bool Contains(ImageXTag tag)
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                if (this[i] == tag)
                    return true;
            }

            return false;
        }

		/// <summary>
		/// copy tag collection to an array.
		/// </summary>
		public void CopyTo(ImageXTag[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// return index of a tag in the collection.
		/// </summary>
		public int IndexOf(ImageXTag value)
		{
			return (List.IndexOf(value));
		}

        /// <summary>
        /// check the added tag is valid.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            // The check compares exact types, so subclasses of ImageXTag are rejected along with
            // unrelated objects. CollectionBase runs it before every add, insert and replacement
            // through List.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("en-US", System.Reflection.Assembly.GetExecutingAssembly());
            if (value.GetType() != typeof(ImageXTag))
            {
                throw new ArgumentException(rm.GetString("BadTagValue", CultureInfo.CurrentUICulture), "value");
            }
        }

        #region Implements iDisposable

        public new void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            lock (lockThis)
            {
                // disposed is set after the first call, so later calls skip the removal.
                if (!disposed & disposing)
                {
                    for (int i = Count - 1; i >= 0; i--)
                    {
                        RemoveAt(i);
                    }
                }
                disposed = true;
            }
        }

        #endregion
	}
}
