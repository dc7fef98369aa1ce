// Stand-in for the post-processing stack's profile, not the stack: it keeps which effects are on
// and renders nothing.
namespace UnityEngine.PostProcessing {
	public class PostProcessingModel {
		public bool enabled;
	}

	public class PostProcessingProfile : Object {
		public PostProcessingModel ambientOcclusion = new PostProcessingModel();
		public PostProcessingModel bloom = new PostProcessingModel();
		public PostProcessingModel colorGrading = new PostProcessingModel();
		public PostProcessingModel chromaticAberration = new PostProcessingModel();
		public PostProcessingModel vignette = new PostProcessingModel();
	}
}
