// Stand-in for LitJson (JsonMapper, JsonData) (LitJson library, not served by NuGet): parsing is handed to
// System.Text.Json; only the members the scripts use (ToObject, indexers, explicit string).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
	public class JsonData
	{
		readonly JsonNode node;

		internal JsonData(JsonNode node)
		{
			this.node = node;
		}

		internal static JsonData From(JsonNode node)
		{
			return node == null ? null : new JsonData(node);
		}

		public JsonData this[string prop_name]
		{
			get
			{
				JsonObject obj = node as JsonObject;
				if (obj == null)
					throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				JsonNode value;
				if (!obj.TryGetPropertyValue(prop_name, out value))
					throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the dictionary.");
				return From(value);
			}
		}

		public JsonData this[int index]
		{
			get
			{
				// Only arrays take a number here, whereas LitJson also lets an object be indexed
				// by position and gives its values in property order.
				JsonArray array = node as JsonArray;
				if (array == null)
					throw new InvalidOperationException("Instance of JsonData is not a list");
				if (index < 0 || index >= array.Count)
					throw new ArgumentOutOfRangeException("index");
				return From(array[index]);
			}
		}

		public static explicit operator string(JsonData data)
		{
			JsonValue value = data.node as JsonValue;
			string text;
			if (value == null || value.GetValueKind() != JsonValueKind.String || !value.TryGetValue(out text))
				throw new InvalidCastException("Instance of JsonData doesn't hold a string");
			return text;
		}
	}

	public class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			return JsonData.From(JsonNode.Parse(json, null, options));
		}
	}
}
