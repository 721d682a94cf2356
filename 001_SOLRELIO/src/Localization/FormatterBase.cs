/*
 * Shared base for the value formatters. It holds the device and definition a formatter is bound
 * to, and disposing it disposes the definition.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Network;

namespace SOLRELIO.Localization
{
    public class FormatterBase : IDisposable
    {

        /// <summary>
        /// Formatters that read localized text or feature flags go through this, so it must be set
        /// before their Format runs.
        /// </summary>
        public IDevice Device { get; set; }
        public FormatterDefinition Definition { get; set; }


        protected FormatterBase()
        {

        }

        public virtual void Initialize()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Definition != null)
                {
                    Definition.Dispose();
                }
            }
        }
    }
}
