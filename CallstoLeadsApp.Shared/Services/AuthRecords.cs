/*
 * Immutable records carrying a signed-in user's profile and an authentication outcome.
 */
namespace CallstoLeadsApp.Shared.Services;

public record AuthUser(int UserId, string Name, string Email, string? BusinessName, string PlanName, int MonthlyLimit);
public record AuthResult(bool Success, string Message, AuthUser? User);
