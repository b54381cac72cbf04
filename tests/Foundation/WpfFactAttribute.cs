using System;
using Xunit;

namespace Zenterix.Tests
{
    /// <summary>
    /// A test whose path loads PresentationCore or PresentationFramework: it runs on Windows and is skipped under
    /// Mono, which has neither.
    /// </summary>
    public sealed class WpfFactAttribute : FactAttribute
    {
        public WpfFactAttribute()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                Skip = "needs WPF (PresentationCore), which Mono lacks";
            }
        }
    }
}
