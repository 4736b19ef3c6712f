/*
 * A named node with a single value, an array of values and an optional DeviceManager list of child
 * nodes, so nodes can nest into a tree.
 */
namespace Mivoza.Pdf.NetStandard {
	internal class DeviceTree {
		private string name;

		private string value;

		private string[] values;

		private DeviceManager children;

		internal DeviceTree(string name, string value, string[] values) {
			this.name = name;
			this.value = value;
			this.values = values;
		}

		internal string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		internal string Value {
			get {
				return this.value;
			}
			set {
				this.value = value;
			}
		}

		internal string[] Values {
			get {
				return values;
			}
			set {
				values = value;
			}
		}

		/// <summary>
		/// Not set by the constructor, so it stays null until assigned.
		/// </summary>
		internal DeviceManager Children {
			get {
				return children;
			}
			set {
				children = value;
			}
		}
	}
}
