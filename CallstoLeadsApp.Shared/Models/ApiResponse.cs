namespace CallstoLeadsApp.Shared.Models
{
    /// <summary>
    /// The backend's envelope for every answer: {"success", "message", "data"}.
    /// </summary>
    public class ApiResponse<T>
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public T? Data { get; set; }
    }
}
