namespace Solnolio.Core.Changes;

// A lasting id for this device, kept in the given data folder and created on first use.
public static class DeviceIdentity
{
    public static Guid LoadOrCreate(string folder)
    {
        string path = Path.Combine(folder, "device-id");
        // An unreadable or corrupt file is replaced with a new id, which changes this device's
        // identity.
        if (File.Exists(path) && Guid.TryParse(File.ReadAllText(path).Trim(), out Guid stored))
            return stored;

        Directory.CreateDirectory(folder);
        Guid id = Ids.New();
        File.WriteAllText(path, id.ToString("D"));
        return id;
    }
}
