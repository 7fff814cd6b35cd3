/*
 * Defines attributes for serialized fields that carry extra data: a property name with a dirty
 * flag, a minimum value, a method name for trackball fields, and a bare group marker. Deriving
 * from PropertyAttribute lets Unity editor drawers find them.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        /// <summary>
        /// Unlike the readonly name, dirty is a writable field that starts false.
        /// </summary>
        public bool dirty = false;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute()
        {
        }
    }
}
