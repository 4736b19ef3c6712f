// Stand-in for the records system's COM SDK (Interop.TRIMSDK): locations (people and organisations) and their selections.
namespace Interop.TRIMSDK
{
    public partial interface ILocation
    {
        object Uri { get; }
        string SortName { get; }
        string FullFormattedName { get; }
        string EmailAddress { get; }
        string IdNumber { get; }
    }

    public partial class Location : ILocation
    {
        private readonly Database _db;
        internal readonly LocationData Data;

        internal Location(Database db, LocationData data)
        {
            _db = db;
            Data = data;
        }

        btyBaseObjectTypes IBaseObject.Type => btyBaseObjectTypes.btyLocation;
        public lcLocationType Type => Data.Type;
        public object Uri => Data.Uri;
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; } = "";
        public string SortName { get => Data.SortName ?? Data.Surname; set => Data.SortName = value; }
        public string Surname { get => Data.Surname; set => Data.Surname = value; }
        public string GivenNames { get => Data.GivenNames; set => Data.GivenNames = value; }
        public string IdNumber { get => Data.IdNumber; set => Data.IdNumber = value; }
        public string EmailAddress => Data.EmailAddress;
        public string FormattedName => string.IsNullOrEmpty(Data.GivenNames) ? SortName : $"{Data.GivenNames} {Data.Surname}";
        public string FullFormattedName => FormattedName;
        public lcLocationType LocType { get => Data.Type; set => Data.Type = value; }
        public string Honorific { get; set; }
        public string Initials { get; set; }
        public string JobDescription { get; set; }
        public string PhoneNo { get; set; }
        public string MobileNo { get; set; }
        public string FaxNo { get; set; }
        public string AhPhoneNo { get; set; }
        public DateTime DateOfBirth { get; set; }
        public gnGender Gender { get; set; }
        public bool IsWithin { get; set; }
        public bool IsActive => true;
        public LocAddresses LocAddresses { get; } = new LocAddresses();
        public LocEAddresses LocEAddresses => new LocEAddresses(this);
        /// <summary>
        /// Grants every permission in this stub; the SDK checks the location's actual permissions.
        /// </summary>
        public bool HasPermission(prmUserPermissions permission) => true;
        /// <summary>
        /// Null for every id in this stub, where the SDK returns the property's value.
        /// </summary>
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => Data.UserFields.TryGetValue(field.Name, out var v) ? v : null;

        public void Save()
        {
            if (string.IsNullOrWhiteSpace(SortName))
            {
                ErrorCode = 1;
                ErrorMessage = "A location needs a name.";
                return;
            }

            ErrorCode = 0;
            lock (_db.Data)
            {
                if (Data.Uri == 0)
                {
                    Data.Uri = _db.Data.NextUri();
                    _db.Data.Locations.Add(Data);
                }
            }
        }
    }

    public class Locations : SdkList<Location>
    {
        private readonly Database _db;

        internal Locations(Database db) : base(null) => _db = db;

        private void Select(Func<LocationData, bool> match)
        {
            lock (_db.Data)
                Items = _db.Data.Locations.Where(match).Select(l => new Location(_db, l)).ToList();
        }

        public new void SelectAll() => Select(l => true);
        /// <summary>
        /// Always empty here, while the SDK selects the current user's favourite locations.
        /// </summary>
        public void SelectFavorites() => Items = new List<Location>();
        public void SelectByUris(object uris) => Select(l => Convert.ToString(uris).Split(',').Any(u => u.Trim() == l.Uri.ToString()));
        public void SelectAndLogin(string login) => Select(l => string.Equals(l.Login, login, StringComparison.OrdinalIgnoreCase));
        public void SelectAndIdNumber(string id_number) => Select(l => string.Equals(l.IdNumber, id_number, StringComparison.OrdinalIgnoreCase));
        public void SelectAndEmailAddress(string email) => Select(l => string.Equals(l.EmailAddress, email, StringComparison.OrdinalIgnoreCase));
        public void SelectAndUserField(FieldDefinition field, object value, object value_to = null)
            => Select(l => l.UserFields.TryGetValue(field.Name, out var v) && string.Equals(Convert.ToString(v), Convert.ToString(value), StringComparison.OrdinalIgnoreCase));

        public void SelectNamesMatching(string name, bool use_name_parsing = true)
        {
            var n = name.TrimEnd('*');
            Select(l => (l.SortName ?? "").StartsWith(n, StringComparison.OrdinalIgnoreCase) || (l.Surname ?? "").StartsWith(n, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Only last_name and first_name are compared; the other arguments, including the birth
        /// date range, are ignored, unlike the SDK.
        /// </summary>
        public void SelectNamesDetailed(string sort_name, string nick_name, string last_name, string first_name, string first_initial,
            string second_initial, string third_initial, DateTime dob_from, DateTime dob_to)
            => Select(l => (last_name.Length == 0 || string.Equals(l.Surname ?? l.SortName, last_name, StringComparison.OrdinalIgnoreCase))
                && (first_name.Length == 0 || string.Equals(l.GivenNames, first_name, StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// Both filters are ignored here, so every selection is unfiltered; in the SDK they narrow
        /// the later selections.
        /// </summary>
        public void SetStatusFilter(bool active = true, bool inactive = true, bool internal_locations = true, bool external = true, bool reserved = true) { }
        public void SetPurposeFilter(ptLocationPurpose purpose, Location purpose_location = null) { }
    }

    public class LocAddress
    {
        public atAddressTypes AddressType { get; set; }
        public string AddressLines { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Postcode { get; set; }
        public string State { get; set; }
        public string Suburb { get; set; }
    }

    public class LocAddresses : SdkList<LocAddress>
    {
        internal LocAddresses() : base(null) { }

        public LocAddress New()
        {
            var address = new LocAddress();
            Items.Add(address);
            return address;
        }
    }

    public class LocEAddress
    {
        private readonly Location _location;

        internal LocEAddress(Location location) => _location = location;

        public etEAddressType EAddressType { get; set; }
        public string EAddress { get => _location.Data.EmailAddress; set => _location.Data.EmailAddress = value; }
    }

    public class LocEAddresses
    {
        private readonly Location _location;

        internal LocEAddresses(Location location) => _location = location;

        public LocEAddress New() => new LocEAddress(_location);
    }
}
