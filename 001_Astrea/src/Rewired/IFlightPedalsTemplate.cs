namespace Rewired {
    /// <summary>
    /// Flight Pedals template interface.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        // Elements
        IControllerTemplateAxis leftPedal { get; }
        /// <summary>
        /// Each pedal is exposed as a controller template axis.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }
        /// <summary>
        /// Slide is a separate axis from the two pedals.
        /// </summary>
        IControllerTemplateAxis slide { get; }

    }
}
