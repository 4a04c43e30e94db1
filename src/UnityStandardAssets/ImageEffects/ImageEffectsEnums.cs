/*
 * Defines option enums for bloom blend mode, HDR bloom mode, lens flare style and tweak mode.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen,
        Add
    }

    public enum HDRBloomMode
    {
        Auto,
        On,
        Off
    }

    public enum LensflareStyle34
    {
        Ghosting,
        Anamorphic,
        Combined
    }

    public enum TweakMode34
    {
        Basic,
        Complex
    }
}
