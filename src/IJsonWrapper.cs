/*
 * Defines the JSON value kinds and an interface for a JSON value that is also a list and an
 * ordered dictionary. The interface offers kind tests, typed getters and setters, and
 * serialization either to a string or into a JsonWriter.
 */
using LitJson;
using System.Collections;
using System.Collections.Specialized;

public enum JsonType
{
    None,
    Object,
    Array,
    String,
    Int,
    Long,
    Double,
    Boolean
}

public interface IJsonWrapper : IList, IOrderedDictionary
{
    bool IsArray { get; }
    bool IsBoolean { get; }
    bool IsDouble { get; }
    bool IsInt { get; }
    bool IsLong { get; }
    bool IsObject { get; }
    bool IsString { get; }

    bool GetBoolean();
    double GetDouble();
    int GetInt();
    JsonType GetJsonType();
    long GetLong();
    string GetString();

    void SetBoolean(bool val);
    void SetDouble(double val);
    void SetInt(int val);
    void SetJsonType(JsonType type);
    void SetLong(long val);
    void SetString(string val);

    string ToJson();
    void ToJson(JsonWriter writer);
}
