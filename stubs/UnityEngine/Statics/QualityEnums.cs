// Stands in for the UnityEngine enums of QualitySettings: AnisotropicFiltering, ShadowProjection, BlendWeights.
namespace UnityEngine
{
	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
	}

	public enum ShadowProjection
	{
		CloseFit = 0,
		StableFit = 1,
	}

	public enum BlendWeights
	{
		FourBones = 4,
	}
}
