/*
 * Adds an existence check for a named file in a StorageFolder that answers false instead of
 * throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;


namespace WELNEFEN.Global.Utility.RTComponent
{
    internal static class StorageFolderExtensions
    {
        internal static Task<bool> FileExistsAsync(this StorageFolder folder, string fileName)
        {
            // StartNew with an async lambda yields a Task<Task<bool>>. Calling Result waits only
            // until the lambda's first await and hands back the inner task, which the caller
            // awaits. A null folder, a blank name or any lookup failure gives false.
            return Task.Factory.StartNew(async () =>
            {
                if (folder != null)
                {
                    if (!string.IsNullOrEmpty(fileName?.Trim()))
                    {

                        try
                        {
                            var file = await folder.GetFileAsync(fileName);

                            return true;
                        }
                        catch (FileNotFoundException)
                        {
                            return false;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                    return false;
                }
                return false;
            }).Result;
        }
    }
}
