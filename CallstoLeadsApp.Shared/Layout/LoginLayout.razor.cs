/*
 * Wraps each page using this layout in a full-viewport-height div with a diagonal gradient
 * background, then renders the page's Body inside it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CallstoLeadsApp.Shared.Layout
{
    public class LoginLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed literals so the renderer's diffing can match these
            // frames between renders.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "min-height:100vh;background:linear-gradient(150deg,#4f46e5 0%,#7c3aed 100%);");
            builder.AddContent(2, Body);
            builder.CloseElement();
        }
    }
}
