/*
 * Newtonsoft converter that reads and writes, as one flat JSON object, only the public properties
 * and fields marked with SyncPropertyAttribute. A marked member whose type is a class other than
 * string is flattened one level: each of its public properties, or public fields for a field,
 * becomes a key "outer.inner". Reading reverses this. It creates the target and each nested object
 * with its parameterless constructor, then sets only the members whose keys are present.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace quaritor.Neptune.Integrations.Sync
{
	public class SyncTargetJsonConverter : JsonConverter
	{
		public override bool CanConvert( Type objectType )
		{
			// Ensure the object has at least one property or field with the `SyncProperty` attribute.
			return objectType
				   .GetProperties()
				   .Any( p => p.GetCustomAttribute<SyncPropertyAttribute>() != null )
				||  objectType
				   .GetFields()
				   .Any( f => f.GetCustomAttribute<SyncPropertyAttribute>() != null );
		}

		public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
		{
			var jsonObject = new JObject();

			// Uses the runtime type, so a derived instance writes its own marked members.
			Type type = value.GetType();

			// Serialize properties
			foreach ( var prop in type.GetProperties() )
			{
				var syncPropertyAttribute = prop.GetCustomAttribute<SyncPropertyAttribute>();
				if ( syncPropertyAttribute != null )
				{
					object propValue = prop.GetValue( value );
					// The attribute's Name, when set, replaces the member name as the key; for
					// example, Name "loc" on a property Position with X and Y writes the keys
					// "loc.X" and "loc.Y".
					string jsonKey = syncPropertyAttribute.Name ?? prop.Name;

					// A null marked member writes no key at all, so reading leaves the target's
					// default value for a simple member.
					if ( propValue != null )
					{
						// Handle nested classes by flattening
						if ( prop.PropertyType.IsClass && prop.PropertyType != typeof(string) )
						{
							foreach ( var nestedProp in prop.PropertyType.GetProperties() )
							{
								var nestedValue = nestedProp.GetValue( propValue );
								// A null nested value is written as an explicit JSON null, unlike
								// a null top-level member.
								jsonObject.Add( $"{jsonKey}.{nestedProp.Name}", nestedValue == null ? JValue.CreateNull() : JToken.FromObject( nestedValue, serializer ) );
							}
						}
						else
						{
							jsonObject.Add( jsonKey, JToken.FromObject( propValue, serializer ) );
						}
					}
				}
			}

			// Serialize fields
			foreach ( var field in type.GetFields() )
			{
				var syncPropertyAttribute = field.GetCustomAttribute<SyncPropertyAttribute>();
				if ( syncPropertyAttribute != null )
				{
					object fieldValue = field.GetValue( value );
					string jsonKey = syncPropertyAttribute.Name ?? field.Name;

					if ( fieldValue != null )
					{
						// Handle nested classes by flattening
						if ( field.FieldType.IsClass && field.FieldType != typeof(string) )
						{
							foreach ( var nestedField in field.FieldType.GetFields() )
							{
								var nestedValue = nestedField.GetValue( fieldValue );
								jsonObject.Add( $"{jsonKey}.{nestedField.Name}", nestedValue == null ? JValue.CreateNull() : JToken.FromObject( nestedValue, serializer ) );
							}
						}
						else
						{
							jsonObject.Add( jsonKey, JToken.FromObject( fieldValue, serializer ) );
						}
					}
				}
			}

			// JObject.Add throws on a duplicate key, for example when a property and a field share
			// the same Name.
			jsonObject.WriteTo( writer );
		}

		public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
		{
			var jsonObject = JObject.Load( reader );
			// The type needs a public parameterless constructor, and existingValue is not used.
			var targetInstance = Activator.CreateInstance( objectType );

			// Deserialize properties
			foreach ( var prop in objectType.GetProperties() )
			{
				var syncPropertyAttribute = prop.GetCustomAttribute<SyncPropertyAttribute>();
				if ( syncPropertyAttribute != null )
				{
					string jsonKey = syncPropertyAttribute.Name ?? prop.Name;

					// Handle nested classes by reconstructing the object
					if ( prop.PropertyType.IsClass && prop.PropertyType != typeof(string) )
					{
						// The nested object is created and assigned even when none of its dotted
						// keys appear, so a missing group gives a default-constructed object, not
						// null.
						var nestedInstance = Activator.CreateInstance( prop.PropertyType );
						foreach ( var nestedProp in prop.PropertyType.GetProperties() )
						{
							// The indexer matches the dotted key literally, but SelectToken treats
							// its key as a path, so a simple member's Name that contains a dot is
							// looked up as nested objects.
							var nestedToken = jsonObject[ $"{jsonKey}.{nestedProp.Name}" ];
							if ( nestedToken != null )
							{
								var nestedValue = nestedToken.ToObject( nestedProp.PropertyType, serializer );
								nestedProp.SetValue( nestedInstance, nestedValue );
							}
						}

						prop.SetValue( targetInstance, nestedInstance );
					}
					else
					{
						var token = jsonObject.SelectToken( jsonKey );
						if ( token != null )
						{
							var value = token.ToObject( prop.PropertyType, serializer );
							prop.SetValue( targetInstance, value );
						}
					}
				}
			}

			// Deserialize fields
			foreach ( var field in objectType.GetFields() )
			{
				var syncPropertyAttribute = field.GetCustomAttribute<SyncPropertyAttribute>();
				if ( syncPropertyAttribute != null )
				{
					string jsonKey = syncPropertyAttribute.Name ?? field.Name;

					// Handle nested classes by reconstructing the object
					if ( field.FieldType.IsClass && field.FieldType != typeof(string) )
					{
						var nestedInstance = Activator.CreateInstance( field.FieldType );
						foreach ( var nestedField in field.FieldType.GetFields() )
						{
							var nestedToken = jsonObject[ $"{jsonKey}.{nestedField.Name}" ];
							if ( nestedToken != null )
							{
								var nestedValue = nestedToken.ToObject( nestedField.FieldType, serializer );
								nestedField.SetValue( nestedInstance, nestedValue );
							}
						}

						field.SetValue( targetInstance, nestedInstance );
					}
					else
					{
						var token = jsonObject.SelectToken( jsonKey );
						if ( token != null )
						{
							var value = token.ToObject( field.FieldType, serializer );
							field.SetValue( targetInstance, value );
						}
					}
				}
			}

			return targetInstance;
		}
	}
}
