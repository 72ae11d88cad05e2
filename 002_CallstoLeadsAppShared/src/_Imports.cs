namespace CallstoLeadsApp.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using CallstoLeadsApp.Shared.Layout;

using CallstoLeadsApp.Shared.Services;

using System.Net.Http.Json;
using System.Text.Json;

/// <summary>
/// Has no members used here; the class holds only the namespace imports.
/// </summary>
public class _Imports
{
    protected void Execute()
    {
    }
}
