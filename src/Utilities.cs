using System;

public static class Utilities
{
    /// <summary>
    /// True for real null and for objects whose Equals(null) is true, such as destroyed Unity
    /// objects.
    /// </summary>
    public static bool IsNull(object obj)
    {
        // scumbag way of underlying null==null not being handled by comp methods
        bool refEquals = Object.ReferenceEquals(obj, null);
        bool corecheck = obj == null;
        bool legacyEquals = !refEquals && !corecheck && obj.Equals(null);
        
        return refEquals || corecheck || legacyEquals;
        
    }
}
