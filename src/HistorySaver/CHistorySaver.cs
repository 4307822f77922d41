/*
 * Saves the whole message history with one VK user as history.txt in TargetDirectory, one line per
 * message as [local time] sender: text. Each photo attachment is downloaded into a subfolder named
 * ImageDirectoryName, and its relative path is written on the next line. Storage, TargetDirectory,
 * ImageDirectoryName and Progress must be set before DownloadHistory runs. It deletes the old
 * history.txt, resets Progress to the total message count and fetches pages of 200 in the order
 * IsChronologicalOrder selects, stepping Progress once per message. It then closes the writer
 * through Storage and raises Downloaded.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

using CommonTools;
using CommonTools.IO;
using Vk;

namespace HistorySaver
{
    public class CHistorySaver
    {
        private static readonly HttpClient mClient = new HttpClient();

        public IStorage Storage { get; set; }

        public IDirectory TargetDirectory { get; set; }

        public string ImageDirectoryName { get; set; }

        public IProgress Progress { get; set; }

        public bool IsChronologicalOrder { get; set; }

        public event EventHandler Downloaded;

        public async Task DownloadHistory(CUser user)
        {
            Storage.DeleteFile(TargetDirectory.GetFile("history.txt"));
            IDirectory imageDirectory = TargetDirectory.CreateSubDirectory(ImageDirectoryName);
            int count = await CMessage.GetHistoryCount(user.Id);
            Progress.Reset(count);
            StreamWriter writer = TargetDirectory.CreateFile("history.txt").OpenWriteText();
            for (int offset = 0; offset < count; offset += 200)
            {
                foreach (CMessage message in await CMessage.GetHistory(user.Id, offset, 200, IsChronologicalOrder))
                {
                    // Outgoing messages name the signed-in CProfile.User, others the interlocutor.
                    await writer.WriteLineAsync($"[{message.Date:yyyy-MM-dd HH:mm:ss}] {(message.IsOut ? CProfile.User : user)}: {message.Text}");
                    foreach (var photo in message.Photos)
                    {
                        IFile image = imageDirectory.CreateFile(photo.Key + ".jpg");
                        using (Stream source = await mClient.GetStreamAsync(photo.Value), target = image.OpenWrite())
                        {
                            await source.CopyToAsync(target);
                        }
                        await writer.WriteLineAsync($"{ImageDirectoryName}/{image.Name}");
                    }
                    Progress.Step();
                }
            }
            Storage.CloseStream(writer);
            Downloaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
