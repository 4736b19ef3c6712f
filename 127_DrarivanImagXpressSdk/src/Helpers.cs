using System;
using System.ComponentModel;
using System.Reflection;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>Which step of a stream load the engine calls back for.</summary>
	internal enum CallbackEventId
	{
		Open = 0,
		Read = 1,
		Close = 2,
	}

	/// <summary>Drops every event handler of an object when it is disposed: the handler fields it
	/// holds and, for a component, its event list.</summary>
	internal static class EventHelper
	{
		public static void RemoveAllEventHandlers(object owner)
		{
			for (var type = owner.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Type field_type;
					try
					{
						field_type = field.FieldType;
					}
					catch (System.IO.FileNotFoundException)
					{
						// A field of a type whose assembly is absent (the Windows Forms view where
						// only the image classes run) holds no handler that could be reached.
						continue;
					}
					if (typeof(System.Delegate).IsAssignableFrom(field_type))
						field.SetValue(owner, null);
				}
			}
			if (owner is Component)
			{
				var events = (EventHandlerList)typeof(Component)
					.GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic)
					.GetValue(owner);
				events?.Dispose();
			}
		}
	}
}
