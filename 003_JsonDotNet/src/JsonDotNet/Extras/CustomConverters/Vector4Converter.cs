/*
 * Writes a Unity Vector4 as a JSON object with x, y, z and w properties; the converter only
 * writes.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
	public class Vector4Converter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			Vector4 v = (Vector4)value;
			JObject o = new JObject();
			// AddFirst prepends, so adding w, z, y and x in turn leaves the properties ordered x,
			// y, z, w.
			o.AddFirst(new JProperty("w", v.w));
			o.AddFirst(new JProperty("z", v.z));
			o.AddFirst(new JProperty("y", v.y));
			o.AddFirst(new JProperty("x", v.x));
			
			o.WriteTo(writer);
		}
		
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
		}
		
		/// <summary>
		/// Because CanRead is false, Json.NET never calls ReadJson and reads Vector4 without this
		/// converter.
		/// </summary>
		public override bool CanRead
		{
			get { return false; }
		}
		
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Vector4);
		}
	}}
