namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the status of an adapter with the version and description.
    /// </summary>
    public class AdapterStatus
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates statuses. Callers outside it
        /// get read-only state, description and latency.
        /// </summary>
        internal AdapterStatus(AdapterState state, string description, int latency)
        {
            InitializationState = state;
            Description = description;
            Latency = latency;
        }

        /// <summary>
        /// Gets the initialization state.
        /// </summary>
        /// <value>The initialization state.</value>
        public AdapterState InitializationState { get; private set; }

        /// <summary>
        /// Gets a human-readable description of the latest status of the adapter.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the latency of the initialization.
        /// </summary>
        /// <value>The latency.</value>
        public int Latency { get; private set; }
    }
}
