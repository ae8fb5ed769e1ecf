using WorkflowEngine.SystemObjects;
using WorkflowEngine.Utilities;

namespace UniFlow.Business.Objects.Sydarex
{
    /// <summary>
    /// Base for the portfolio types, holding the account given at construction.
    /// </summary>
    public abstract class PortfolioClassBase
    {
        private string uvAccount;

        protected PortfolioClassBase(string account)
        {
            this.uvAccount = account;
        }

        /// <summary>
        /// Subclasses may override this; the default shows the account, e.g. "Generic Sydarex
        /// Portfolio - A1".
        /// </summary>
        public virtual string Description()
        {
            return "Generic Sydarex Portfolio - " + uvAccount;
        }

        /// <summary>
        /// Both generator methods have empty bodies and do nothing.
        /// </summary>
        public void GenerateLeaseOffer(XPO.Sydarex.UVUnit unit)
        {
        }

        public void GenerateOADocument(XPO.Sydarex.UVUnit unit)
        {
        }

    }
}
