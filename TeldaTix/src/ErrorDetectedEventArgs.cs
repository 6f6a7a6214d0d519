namespace TeldaTix {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Conatins the argument for the user control error detection events.
    /// </summary>
    public class ErrorDetectedEventArgs {

        #region Constructors

        #region Private

        /// <summary>
        /// Private so every instance is built through the public constructor with an exception
        /// argument.
        /// </summary>
        private ErrorDetectedEventArgs() { }

        #endregion //Private

        #region Public

        /// <summary>
        /// Creates a new instance of the ErrorDetectedEventArgs object.
        /// </summary>
        /// <param name="ex">Raised exception.</param>
        public ErrorDetectedEventArgs(Exception ex) {
            // Stored as given; a null exception is not rejected, so code reading ErrorException
            // must allow for null.
            this.errorException = ex;
        }

        #endregion //Public

        #endregion //Constructors

        #region Properties

        #region Public

        /// <summary>
        /// Gets the exception event argument.
        /// </summary>
        /// <value>An exception.</value>       
        [Description("Gets the exception event argument.")]
        public Exception ErrorException {
            get { return this.errorException; }
        }

        /// <summary>
        /// Indicates if the particular error was already handled.
        /// </summary>
        /// <value>True means that the error was already handled.</value>
        [Description("Gets or sets a flag that indicates if the error was already handled.")]
        public bool Handled {
            get { return this.handled; }
            set { this.handled = value; }
        }

        #endregion //Public

        #region Private

        private Exception errorException;
        /// <summary>
        /// Starts false; any handler may set it, and nothing here resets it, so later handlers see
        /// an earlier handler's true.
        /// </summary>
        private bool handled = false;
        #endregion //Private

        #endregion //Properties        
    }
}
