/*
 * Converts Unity vectors to and from RTVector slots in RTData at a given index. Setters return the
 * same data object so writes can be chained. Getters return null when the slot has no vector or
 * lacks the components the requested size needs.
 */
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;

/// <summary>
/// Extensions that store and read Unity vectors in RTData
/// </summary>
public static class RTDataExtensions
{
    public static GameSparks.RT.RTData SetVector2(this GameSparks.RT.RTData data, uint index, Vector2 vector2)
    {
        data.SetRTVector(index, new RTVector(vector2.x, vector2.y));
        return data; // allow chaining
    }

    public static Vector2? GetVector2(this GameSparks.RT.RTData data, uint index)
    {
        // GetRTVector returns a nullable RTVector and is called twice, once to test and once to
        // read.
        if (data.GetRTVector(index).HasValue)
        {
            RTVector vector2 = data.GetRTVector(index).Value;
            // Any z or w stored at this index is dropped, and only x and y are kept.
            return new Vector2(vector2.x.Value, vector2.y.Value);
        }

        return null;
    }

    public static GameSparks.RT.RTData SetVector3(this GameSparks.RT.RTData data, uint index, Vector3 vector3)
    {
        data.SetRTVector(index, new RTVector(vector3.x, vector3.y, vector3.z));
        return data; // allow chaining
    }

    public static Vector3? GetVector3(this GameSparks.RT.RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            RTVector vector3 = data.GetRTVector(index).Value;
            // When the stored vector has no z value, null is returned rather than a Vector3 with z
            // of zero.
            if (!vector3.z.HasValue)
                return null;

            return new Vector3(vector3.x.Value, vector3.y.Value, vector3.z.Value);
        }

        return null;
    }

    public static GameSparks.RT.RTData SetVector4(this GameSparks.RT.RTData data, uint index, Vector4 vector4)
    {
        data.SetRTVector(index, new RTVector(vector4.x, vector4.y, vector4.z, vector4.w));
        return data; // allow chaining
    }

    public static Vector4? GetVector4(this GameSparks.RT.RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            RTVector vector4 = data.GetRTVector(index).Value;
            // Likewise, a stored vector without w reads back as null here, even if x, y and z are
            // present.
            if (!vector4.w.HasValue)
                return null;

            return new Vector4(vector4.x.Value, vector4.y.Value, vector4.z.Value, vector4.w.Value);
        }

        return null;
    }
}
