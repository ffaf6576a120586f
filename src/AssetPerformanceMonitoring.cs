using Newtonsoft.Json;
using NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessageObjects;
using System.Collections.Generic;
using System;
using System.Linq;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using System.IO;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// The public methods in this class are available to TestStand steps via the .NET adapter.
    /// </summary>
    public partial class AssetPerformanceMonitoring
    {
        /// <summary>
        /// Gets the email templates.
        /// </summary>
        /// <param name="outParameterName">Name of the out parameter.</param>
        public void GetEmailTemplates(string outParameterName)
        {
            // The parse writes the "EmailTemplates" API variable token; a failed parse is reported
            // through the else branch below rather than thrown here.
            ApiVariableParser parser = ApiVariableParser.TryParseApiVariables("EmailTemplates", out ApiVariable templatesToken);
            // An empty list is the fallback when the variable holds nothing, so the count logged
            // below can be zero instead of failing on null.
            if (parser.TryGetObjectOrDefault(templatesToken, new List<EmailTemplates>(), out List<EmailTemplates> templateNames))
            {
                // The list is written back at the token path before being copied to the step
                // parameter, so the out parameter receives what was read, or the empty default.
                parser.TryPutObjectAtPath(templatesToken, templateNames);
                parser.TryPutObjectAsStepParameter(outParameterName, templatesToken);
                AssetPerformanceManagement.Instance.LogInfoMessage($"Email templates retrieved. {templateNames.Count} email templates found.");
            }
            else
            {
                // Reached only when the lookup fails; HandleErrorsAndWarnings ends the step if the
                // parser recorded errors or warnings.
                HandleErrorsAndWarnings(parser);
            }
        }

        /// <summary>
        /// Gets the address groups.
        /// </summary>
        /// <param name="outParameterName">Name of the out parameter.</param>
        public void GetAddressGroups(string outParameterName)
        {
            // Same sequence as GetEmailTemplates, on the "AddressGroups" variable; keep the two
            // methods in step with each other.
            ApiVariableParser parser = ApiVariableParser.TryParseApiVariables("AddressGroups", out ApiVariable addressToken);
            if (parser.TryGetObjectOrDefault(addressToken, new List<AddressGroups>(), out List<AddressGroups> addressGroups))
            {
                parser.TryPutObjectAtPath(addressToken, addressGroups);
                parser.TryPutObjectAsStepParameter(outParameterName, addressToken);
                AssetPerformanceManagement.Instance.LogInfoMessage($"Address groups retrieved. {addressGroups.Count} address groups found.");
            }
            else
            {
                HandleErrorsAndWarnings(parser);
            }
        }
        
        /// <summary>
        /// Uploads a file from a given file path.
        /// </summary>
        /// <param name="uploadById">Whether the file ID comes from an input file ID, or data to be uploaded. The ID will always be provided by the response.</param>
        /// <param name="filePath">The file path to upload if base64Input is empty.</param>
        /// <param name="fileID">The server file ID to attach. </param>
        /// <returns>The server file ID that was uploaded.</returns>
        public string UploadFile(bool uploadById, string filePath, string fileID)
        {
            // When attaching by ID, filePath is ignored and nothing is read or uploaded; the given
            // ID is returned unchanged.
            if (uploadById)
            {
                // Whitespace-only IDs are rejected as well as null and empty ones, before any
                // server call is made.
                if (string.IsNullOrWhiteSpace(fileID))
                {
                    AssetPerformanceManagement.Instance.LogReportTextEvent("Error", "FileId must not be empty or null.");
                    throw new ExitAdapterCallAndStepException();
                }
                AssetPerformanceManagement.Instance.LogInfoMessage($"Using file ID {fileID} for AttachFileMetadata operation");
                return fileID;
            }

            AssetPerformanceManagement.Instance.LogInfoMessage($"Uploading data from path '{filePath}'");
            // The whole file is read into memory and then Base64-encoded, which makes it about 4/3
            // its size, e.g. 3 MB becomes 4 MB of text.
            string base64Input = Convert.ToBase64String(File.ReadAllBytes(filePath));
            // Only the file name, without its directory, is sent to the server as the upload name.
            string serverFileId = AssetPerformanceManagement.Instance.UploadBase64FileMetadata(base64Input, Path.GetFileName(filePath));
            AssetPerformanceManagement.Instance.LogInfoMessage($"The file ID of {filePath} : {serverFileId}");
            return serverFileId;
        }

        /// <summary>
        /// Transforms the returned QueryAssets json into a string which is taken by the corresponding UploadFileResultMetadata method
        /// </summary>
        /// <param name="allAssetsResult">An out param which will have the formatted json returned by the GetAssetsForIngestion.</param>
        public void FormatQueryAssetJson(out string allAssetsResult)
        {
            // The result always takes the form allAssetIds={"<id>"}; on error the ID is left out,
            // giving allAssetIds={""}.
            allAssetsResult = "allAssetIds={\"";
            AssetPerformanceManagement.Instance.LogInfoMessage($"QueryAllAssets from the Minion for the file");
            string fileId = AssetPerformanceManagement.Instance.QueryAssetsForFileIngestion();
            // Errors must be collected and disposed before HasErrors is read, because that flag
            // reflects this collection.
            AssetPerformanceManagement.Instance.GetErrorsAndDispose(out object errors);
            if (!AssetPerformanceManagement.Instance.HasErrors)
            {
                AssetPerformanceManagement.Instance.LogInfoMessage($"fileId returned from Query : {fileId}");
                allAssetsResult += fileId;
            }
            allAssetsResult += "\"}";
        }

        /// <summary>
        /// Uploads the result metadata to the SystemLink server.
        /// </summary>
        /// <param name="metadataConfigurationSocketIndex">Index of the metadata configuration socket. Should use TS engine 'TestStand.ThreadIndex' property.</param>
        /// <param name="asset">The asset.</param>
        /// <param name="uploadById">Whether the file ID comes from an input file ID, or data to be uploaded. The ID will always be provided by the response.</param>
        /// <param name="filePath">The file path to upload if base64Input is false.</param>
        /// <param name="fileID">The server file ID to attach. If empty, will upload using the parameters.</param>
        /// <param name="shareduser">The list of usernames with whom this report should be shared with permission level as 'View'</param>
        /// <param name="addressGroups">The list of the address group names to which the report notification should be sent</param>
        /// <param name="emailTemplate">The name of the template which should be used in the email</param>
        /// <param name="notificationMessage">The notification message which should be sent as an HTML email</param>
        /// <param name="emailSubject">The subject name of the email</param>
        public void UploadFileResultMetadata(int metadataConfigurationSocketIndex, object asset, bool uploadById, string filePath, string fileID, object shareduser, object addressGroups, string emailTemplate, string notificationMessage, string emailSubject)
        {
            // Attach the metadata to the file.
            string serverFileId = UploadFile(uploadById, filePath, fileID);
            // metadataConfigurationSocketIndex is not used here; the metadata comes only from
            // these arguments.
            AssetPerformanceManagement.Instance.AttachFileMetadata(serverFileId, asset, shareduser, addressGroups, emailTemplate, notificationMessage, emailSubject);
            AssetPerformanceManagement.Instance.GetErrorsAndDispose(out object errors);
            if (AssetPerformanceManagement.Instance.HasErrors)
            {
                AssetPerformanceManagement.Instance.LogReportTextEvent("Error", "File metadata could not be uploaded to SystemLink server.");
                throw new ExitAdapterCallAndStepException();
            }
        }

        /// <summary>
        /// Handles the errors and warnings.
        /// </summary>
        /// <param name="parser">The parser.</param>
        private static void HandleErrorsAndWarnings(ApiVariableParser parser)
        {
            // Errors and warnings are logged separately, and the step ends once either has been
            // logged.
            if (parser.HasErrors)
            {
                AssetPerformanceManagement.Instance.LogErrors("Misconfigured Properties", parser.ApiVariableErrors.ToList());
            }
            if (parser.HasWarnings)
            {
                AssetPerformanceManagement.Instance.LogReportTextEvent("Warning", "Retrieved Address groups or Email templates are null or empty.");
            }
            if (parser.HasErrors || parser.HasWarnings)
            {
                throw new ExitAdapterCallAndStepException();
            }
        }
    }
}
