/*
 * Declares a set method and a reset method for each of eight post-process effects, taking the
 * matching params classes. The set side receives a full params object, which carries a Publisher.
 * The reset side receives only an IContainerElement publisher, so the publisher is the only thing
 * that links a reset call to an earlier set call.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Visualization.Data;

namespace ElleLia.VF.Visualization.Logic
{
    /// <summary>
    /// API for a manager for handling all kinds of post-processes.
    /// </summary>
    public interface IPostProcessingSceneManager : ILogicManager<ISceneContainer>
    {
        void SetOrEnqueueVignette(VignetteParams p_params);
        void ResetOrDequeueVignette(IContainerElement p_publisher);
        void SetOrEnqueueChromaticAberration(ChromaticAberrationParams p_params);
        void ResetOrDequeueChromaticAberration(IContainerElement p_publisher);
        void SetOrEnqueueWhiteBalance(WhiteBalanceParams p_params);
        void ResetOrDequeueWhiteBalance(IContainerElement p_publisher);
        void SetOrEnqueueColorAdjustments(ColorAdjustmentsParams p_params);
        void ResetOrDequeueColorAdjustments(IContainerElement p_publisher);
        void SetOrEnqueueLensDistortion(LensDistortionParams p_params);
        void ResetOrDequeueLensDistortion(IContainerElement p_publisher);
        void SetOrEnqueueDepthOfField(DepthOfFieldParams p_params);
        void ResetOrDequeueDepthOfField(IContainerElement p_publisher);
        void SetOrEnqueueFog(FogParams p_params);
        void ResetOrDequeueFog(IContainerElement p_publisher);
        /// <summary>
        /// Takes ExposureCompensationParams, whose single Compensation value matches the one in
        /// DarkvisionEffect.Parameters.
        /// </summary>
        void SetOrEnqueueExposureCompensation(ExposureCompensationParams p_params);
        void ResetOrDequeueExposureCompensation(IContainerElement p_publisher);
    }
}
