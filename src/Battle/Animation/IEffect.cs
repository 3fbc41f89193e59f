public interface IEffect
{
    void StartEffect();
    void StopEffect();
}

// Which battle effect a prefab shows; set in the prefab.
public enum EffectID
{
    None = 0
}
