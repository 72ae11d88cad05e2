using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CallstoLeadsApp.Shared.Pages
{
    partial class NewLead
    {
    }
}
