/*
 * Keeps upload field descriptions in insertion order and looks them up by position or by
 * case-insensitive name. Duplicate names are allowed, and name lookup returns the first match.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.TrimNet.NetClient;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class UploadFieldDictionary : IUploadFieldDictionary
    {
        private List<UploadFieldInfo> _fields;

        public UploadFieldDictionary()
        {
            _fields = new List<UploadFieldInfo>();
        }

        /// <summary>
        /// Returns a default UploadFieldInfo with a null FieldName when no name matches, so callers
        /// check FieldName rather than null.
        /// </summary>
        private UploadFieldInfo GetFieldByName(string name)
        {
            var upload_field_info = new UploadFieldInfo();

            foreach (var upload_field in _fields)
            {
                if (String.Compare(upload_field.FieldName, name, ignoreCase: true) == 0)
                {
                    upload_field_info = upload_field;
                    break;
                }
            }

            return upload_field_info;
        }

        public void Add(UploadFieldInfo upload_field)
        {
            _fields.Add(upload_field);
        }

        /// <summary>
        /// Because UploadFieldInfo is a struct, this returns a copy; changes must be written back
        /// through the int indexer.
        /// </summary>
        public UploadFieldInfo this[string field_name]
        {
            get
            {
                return GetFieldByName(field_name);
            }
        }

        public UploadFieldInfo this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
                return _fields[index];
            }

            set
            {
                _fields[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return _fields.Count;
            }
        }
    }
}
