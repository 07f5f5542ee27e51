/*
 * Keeps a persistent visitor id in a JSON file in isolated storage. GetVisitorIdAsync reads the
 * stored session data and replaces it with a fresh Guid, valid for one year, when it is missing,
 * unparsable, has a default id, or has expired. A replacement is written back before it is
 * returned. If the file does not exist, reading it creates it empty.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class HawkSearchVisitorService
    {
        private readonly IsolatedStorageFile _isolatedStorageFile;
        private readonly string StorageFileName = "VisitorId.json";

        public HawkSearchVisitorService()
        {
            // Scoping the store to User and Assembly gives each user and assembly its own copy of
            // the file.
            _isolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
        }

        public async Task<Guid> GetVisitorIdAsync()
        {
            var sessionData = await ReadSessionDataFromJsonFile();

            // For example, stored data whose ExpirationDate is already earlier than the current
            // UTC time gets a new id here, even though its VisitorId is set.
            if (sessionData == null || sessionData.VisitorId == default || DateTime.UtcNow > sessionData.ExpirationDate)
            {
                sessionData = new SessionData { VisitorId = Guid.NewGuid(), ExpirationDate = DateTime.UtcNow.AddYears(1) };
                await StoreSessionDataToJsonFile(sessionData);
            }

            return sessionData.VisitorId;
        }

        private async Task StoreSessionDataToJsonFile(SessionData sessionData)
        {
            var content = JsonConvert.SerializeObject(sessionData);
            await StoreContentToIsolatedStorageFile(content);
        }

        private async Task<SessionData> ReadSessionDataFromJsonFile()
        {
            try
            {
                var fileString = await GetIsolatedStorageFileContent();
                return JsonConvert.DeserializeObject<SessionData>(fileString);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // A read or parse failure returns a SessionData with a default VisitorId. The
                // caller's default check then turns this into a new id.
                return new SessionData();
            }
        }

        private async Task<string> GetIsolatedStorageFileContent()
        {
            string content = "";

            if (_isolatedStorageFile.FileExists(StorageFileName))
            {
                using (var isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.Open, _isolatedStorageFile))
                {
                    using (var reader = new StreamReader(isoStream))
                    {
                        content = await reader.ReadToEndAsync();
                    }
                }
            }
            else
            {
                // Creates the file empty and disposes the returned stream at once so no handle
                // stays open. The content remains the empty string.
                _isolatedStorageFile.CreateFile(StorageFileName).Dispose();
            }

            return content;
        }

        private async Task StoreContentToIsolatedStorageFile(string content)
        {
            // FileMode.Create truncates any existing file, so each store fully replaces the
            // previous JSON.
            using (var isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.Create, _isolatedStorageFile))
            {
                using (var writer = new StreamWriter(isoStream))
                {
                    await writer.WriteAsync(content);
                }
            }
        }
    }

    public class SessionData
    {
        public Guid VisitorId { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
