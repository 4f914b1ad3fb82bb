/*
 * Marker inspector attribute that carries no data beyond its presence.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute() { }
    }
}
