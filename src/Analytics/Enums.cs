namespace Analytics
{
	/// <summary>
	/// Event record status enum.
	/// </summary>
	public enum EventRecordStatus
	{
	    /// <summary>
	    /// Failed is 0, so a default or unset status reads as a failure rather than Recorded.
	    /// </summary>
	    Failed = 0,                             /**< Recording failed. */
	    Recorded,                               /**< Event recorded. */
	    UniqueCountExceeded,                    /**< Too many items for Unique custom parameter. */
	    ParamsCountExceeded,                    /**< Too many different keys for Custom Parameters. */
	    LogCountExceeded,                       /**< Too many custom events already logged this session. */
	    LoggingDelayed,                         /**< Logging delayed. */

	};

	/// <summary>
	/// Logging level.
	/// </summary>
	public enum LogLevel
	{
	    /// <summary>
	    /// Values rise with verbosity, from None at 0 to All at 3, so levels can be compared by
	    /// size.
	    /// </summary>
	    None = 0,                                            /**< Do not log anything. */
	    CriticalOnly,                                        /**< Log only critical messages. */
	    Debug,                                               /**< Log debug messages. */
	    All,                                                 /**< Log everything. */
	};
	
	/// <summary>
	/// User gender.
	/// </summary>
	public enum UserGender
	{
	    /// <summary>
	    /// None is 0, the value of an unset gender.
	    /// </summary>
	    None = 0,                                              /**< Empty gender. */
	    Male,                                                  /**< Male user. */
	    Female,                                                /**< Female user. */
	};
}
