/*
 * Holds one phone call's details as an immutable record visible only inside its assembly.
 */
using System.Net.Http.Json;
using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services;

/// <summary>
/// Only ContactName may be null; equality compares all seven values.
/// </summary>
internal sealed record CallLogAddDto(
    int UserId ,
    string PhoneNumber ,
    string? ContactName ,
    DateTime CallTime ,
    int CallDuration ,
    string CallType ,
    int SimSlot 
);
