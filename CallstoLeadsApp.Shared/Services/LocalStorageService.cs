/*
 * Persists values as one JSON file per key in a "CallstoLeads/leads" folder under the user's
 * application-data directory, which the constructor creates. A key maps straight to a file name,
 * so key "user" reads and writes "user.json", and keys "sync_settings" or "sync_status" would
 * share files with SyncPrefs. Every error is swallowed: a missing, unreadable or unparsable file
 * reads as default, and a failed write or delete is dropped.
 */
using System.Text.Json;

namespace CallstoLeadsApp.Shared.Services;

public class LocalStorageService : ILocalStorageService
{
    private readonly string _storageDirectory;

    public LocalStorageService()
    {
        _storageDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "CallstoLeads",
            "leads"
        );
        
        Directory.CreateDirectory(_storageDirectory);
    }

    public async Task<T?> GetAsync<T>(string key)
    {
        try
        {
            var filePath = Path.Combine(_storageDirectory, $"{key}.json");
            
            if (!File.Exists(filePath))
                return default;
            
            var json = await File.ReadAllTextAsync(filePath);
            // Default options make property matching case-sensitive here, unlike the API
            // responses.
            return JsonSerializer.Deserialize<T>(json);
        }
        catch
        {
            return default;
        }
    }

    public async Task SetAsync<T>(string key, T value)
    {
        try
        {
            var filePath = Path.Combine(_storageDirectory, $"{key}.json");
            var json = JsonSerializer.Serialize(value);
            await File.WriteAllTextAsync(filePath, json);
        }
        catch
        {
        }
    }

    public async Task RemoveAsync(string key)
    {
        try
        {
            var filePath = Path.Combine(_storageDirectory, $"{key}.json");
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            // The method does all its work synchronously; this await only satisfies the async
            // signature.
            await Task.CompletedTask;
        }
        catch
        {
        }
    }

    public async Task<bool> ContainsKeyAsync(string key)
    {
        var filePath = Path.Combine(_storageDirectory, $"{key}.json");
        // Only checks that the file exists, so a key whose file holds unparsable JSON still
        // reports true while GetAsync returns default.
        return await Task.FromResult(File.Exists(filePath));
    }
}
