namespace Shield.SceneController
{
    /// <summary>
    /// Where a material's widgets stand against the target card's widgets in draw depth.
    /// </summary>
    public class DepthCompareObject
    {
        public enum MaterialDepthState
        {
            ForwardTarget,
            BackTarget,
            Overlap
        }

        public MaterialDepthState currentDepthState;

        public DepthCompareObject(MaterialDepthState state)
        {
            currentDepthState = state;
        }
    }
}
