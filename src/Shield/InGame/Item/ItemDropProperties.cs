/*
 * Pairs a value with a particle count, both settable; the parameterless constructor starts both at
 * zero.
 */
namespace Shield.InGame.Item
{
    public class ItemDropProperties
    {
        public ItemDropProperties()
        {
            value = 0;
            particleCount = 0;
        }
        
        public ItemDropProperties(int value, int particleCount)
        {
            this.value = value;
            this.particleCount = particleCount;
        }
        
        public int value { get; set; }
        public int particleCount { get; set; }
    }
}
