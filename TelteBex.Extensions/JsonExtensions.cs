/*
 * Wraps System.Text.Json with one shared options instance using ReferenceHandler.Preserve.
 * Serialized output therefore carries $id/$ref metadata, and deserialization reads that metadata
 * back.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TelteBex.Extensions
{
    public static class JsonExtensions
    {
        // 默认序列化反序列化配置
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            ReferenceHandler = ReferenceHandler.Preserve
        };

        public static string ToJson(this object @this) => JsonSerializer.Serialize(@this, _options);

        /// <summary>
        /// json字符串换转成对象
        /// </summary>
        public static T FromJson<T>(this string @this) => JsonSerializer.Deserialize<T>(@this, _options);

        public static object FromJson(this string @this, Type returnType) => JsonSerializer.Deserialize(@this, returnType, _options);

        public static bool TryFromJson<T>(this string @this, out T @object)
        {
            try
            {
                @object = @this.FromJson<T>();
            }
            catch (JsonException)
            {
                @object = default;
                return false;
            }

            // Returns false for malformed JSON and also when the text deserializes to null, such
            // as the literal null. Only JsonException is caught, so other exceptions, such as
            // ArgumentNullException for a null string, still propagate.
            return @object is not null;
        }
    }
}
