/*
 * Sends files to File Ingestion over a message bus and returns the ID it assigns to each file.
 * UploadFiles loops over the paths and calls UploadFile once for each distinct path. UploadFile
 * opens its own MessageService and publishes a send request to get an ID. It then streams the file
 * as numbered packets and waits for a completion message, whose error flag decides whether the ID
 * is returned. A failed or missing response at any step returns null instead of an ID, so callers
 * must check for null.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NationalInstruments.Skyline.FileIngestion.FileIngestionMessages;
using NationalInstruments.Skyline.MessageBus;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Utility that uploads a file one-by-one via File Ingestion
    /// </summary>
    public class FileUploader
    {
        /// <summary>
        /// Uploads a batch of files to File Ingestion one at a time
        /// </summary>
        /// <param name="paths">File paths</param>
        /// <returns>Mapping between file path and the file's associated file ID</returns>
        public Dictionary<string, string> UploadFiles(List<string> paths)
        {
            var idMap = new Dictionary<string, string>();
            foreach (string path in paths)
            {
                // A path that appears twice is uploaded only once, and the map keeps the first
                // result, which can be null if that upload failed.
                if (!idMap.ContainsKey(path))
                {
                    idMap[path] = UploadFile(path);
                }
            }

            return idMap;
        }

        /// <summary>
        /// Uploads a single file to File Ingestion in chunks
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>File ID or null if something goes wrong</returns>
        public string UploadFile(string path)
        {
            using (AutoResetEvent fileCompleteWait = new AutoResetEvent(false))
            using (MessageService messageService = new MessageService("TestStandPluginFileClient"))
            {
                bool hasError = false;
                // The completion callback is registered before any packet is sent, so even a fast
                // completion still signals the wait handle; it passes the error flag back through
                // the captured variable.
                messageService.RegisterCallback(typeof(FileCompleteRoutedMessage), m =>
                {
                    hasError = m.HasError;
                    fileCompleteWait.Set();
                });

                var sendRequest = new FileSendRequest(
                    new Dictionary<string, string>()
                    {
                        { "Name", Path.GetFileName(path) },
                        { "nitmSource", "niteststand" }
                    },
                    true);
                // No response within the timeout gives no file.
                var sendResponse = messageService.PublishSynchronousMessage(sendRequest, TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds)?.ToFileSendResponse();
                if (sendResponse == null)
                {
                    return null;
                }
                string id = sendResponse.Id;

                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    const int chunkSize = 1024 * 128;
                    var dataBuffer = new byte[chunkSize];

                    // Only whole chunks are counted here: a 300 KiB file gives 2 chunks of 128
                    // KiB, and the remaining 44 KiB go in the final packet with index 2. An empty
                    // file gives 0 chunks and one empty final packet.
                    int numChunks = (int)(fs.Length / chunkSize);
                    for (int i = 0; i < numChunks; i++)
                    {
                        fs.Read(dataBuffer, 0, chunkSize);
                        // Every tenth chunk (0, 10, 20, ...) is sent synchronously and checked,
                        // and a missing or failed reply stops the upload with null; the chunks in
                        // between are published without waiting.
                        if (i % 10 == 0)
                        {
                            var response = messageService.PublishSynchronousMessage(new FilePacketRoutedMessage(sendResponse, sendResponse.Id, i, false, dataBuffer), TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds);
                            if (response != null && !response.HasError)
                            {
                                continue;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            messageService.PublishRoutedMessage(new FilePacketRoutedMessage(sendResponse, sendResponse.Id, i, false, dataBuffer), true);
                        }
                    }

                    int remainingSize = (int)(fs.Length % chunkSize);
                    dataBuffer = new byte[remainingSize];
                    fs.Read(dataBuffer, 0, remainingSize);
                    // The last packet is flagged as final and carries the index after the last
                    // whole chunk, even when it holds zero bytes because the file length is an
                    // exact multiple of the chunk size.
                    var finalResponse = messageService.PublishSynchronousMessage(new FilePacketRoutedMessage(sendResponse, sendResponse.Id, numChunks, true, dataBuffer), TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds);
                    if (finalResponse == null || finalResponse.HasError)
                    {
                        return null;
                    }

                    // Waits up to the default timeout for the completion callback, which also
                    // reports any ingestion error.
                    if (!fileCompleteWait.WaitOne(TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds) || hasError)
                    {
                        return null;
                    }
                }

                return id;
            }
        }

    }
}
