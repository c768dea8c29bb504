/*
 * Handles the write side of a client for an Azure Mobile Apps backend with a local offline store.
 * Each update or delete changes a local table while holding that table's semaphore, releases the
 * semaphore, and then, unless dontSync is set and when the service appears reachable, pushes the
 * sync context's pending changes. Logging in calls a login API through a temporary client, checks
 * the account and its technician record, then stores the user and reloads local data. Most remote
 * calls register a CancellationTokenSource in a shared dictionary keyed by the calling method's
 * name and remove it in finally, so CancelRemoteOperations can cancel whatever is in flight.
 * Disposal frees the clients and the semaphores listed in Dispose(bool).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using rCloudServiceClient.Utils;
using rCloudServiceClient.DataModel;
using System.Net.NetworkInformation;
using rCloudServiceClient.Handlers;


namespace rCloudServiceClient
{
    /// <summary>
    /// This is the base implementation for Microsoft Mobile Azure enabled client apps
    /// This is the Code for rCloud Azure App, the client App has the same UI code, 
    /// </summary>
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable
    {
        #region << Preferences >>

        /// <summary>
        /// Update a single user preference item in local table, add or update, insert if not exists.
        /// </summary>
        public async Task UpdateUserPreferencesAsync(UserPreference prefs, bool dontSync)
        {
            // The null check runs before the semaphore is taken, so a null argument never leaves
            // the semaphore held.
            if (prefs == null)
            {
                throw new ArgumentNullException("prefs");
            }

            // Serializes writes to the preference table with other users of _preferenceSemaphore.
            // The semaphore is released in finally before any push, so the network call below runs
            // without it.
            await _preferenceSemaphore.WaitAsync();
            try
            {
                await _preferenceTable.UpdateAsync(prefs).ConfigureAwait(false);
            }
            catch (MobileServicePushFailedException exception)
            {
                // A push failure raised during the local update is only logged, and the method
                // goes on to the push step. Any other error is wrapped in AzureServiceException,
                // and finally still releases the semaphore.
                LogDebugMessage($"rCloudMobileServiceClientBase.UpdateUserPreferencesAsync() - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
            }
            catch (Exception ex)
            {
                throw new AzureServiceException(ex);
            }
            finally
            {
                // Release happens only while the count is 0. That is the state after this call's
                // WaitAsync when the semaphore admits one caller at a time. A count already above
                // zero is left as is.
                if (_preferenceSemaphore.CurrentCount < 1)
                {
                    _preferenceSemaphore.Release();
                }
            }

            // dontSync only skips this immediate push; the local update above has already run
            // either way.
            if (!dontSync)
            {
                // Uses the current ServiceReachable value. The delete methods instead await
                // CheckClientConnectionAsync before pushing.
                if (ServiceReachable)
                {
                    try
                    {
                        // The source is keyed by this method's name, so CancelRemoteOperations can
                        // cancel the push. A second concurrent call with the same name replaces
                        // this entry.
                        var cts = AddOrReplaceCancellationTokenSource(nameof(UpdateUserPreferencesAsync));
                        // PushAsync sends the sync context's whole pending operation queue, not
                        // only this preference, so earlier unsent changes from other tables go
                        // too.
                        await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException exception)
                    {
                        // A cancelled push is logged and not rethrown, so the caller sees a normal
                        // completion.
                        LogDebugMessage($"rCloudMobileServiceClientBase.UpdateUserPreferencesAsync - Push cancelled: {exception.Message}");
                    }
                    catch (MobileServicePushFailedException exception)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.UpdateUserPreferencesAsync() - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
                        // After a failed push, the connection state is checked again. Its result
                        // is not used here.
                        await CheckClientConnectionAsync(nameof(UpdateUserPreferencesAsync));
                    }
                    finally
                    {
                        // Removes and disposes the source whether the push succeeded, failed or
                        // was cancelled.
                        RemoveCancellationTokenSource(nameof(UpdateUserPreferencesAsync));
                    }
                }
            }
        }

        #endregion


        #region << SavedAdress

         
        /// <summary>
        /// Follows the same flow as UpdateUserPreferencesAsync, but for the saved address table: a
        /// local update under _addressSemaphore, then an optional push of all pending changes with
        /// a connection check after a failed push.
        /// </summary>
        public async Task UpdateSavedAddressAsync(SavedAddress address, bool dontSync)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // This semaphore is shared with DeleteSavedAddressAsync, so saved-address updates and
            // deletes wait on the same semaphore.
            await _addressSemaphore.WaitAsync();
            try
            {
                await _addressTable.UpdateAsync(address).ConfigureAwait(false);
            }
            catch (MobileServicePushFailedException exception)
            {
                LogDebugMessage($"rCloudMobileServiceClientBase.UpdateSavedAddressAsync() - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
            }
            catch (Exception ex)
            {
                throw new AzureServiceException(ex);
            }
            finally
            {
                if (_addressSemaphore.CurrentCount < 1)
                {
                    _addressSemaphore.Release();
                }
            }

            if (!dontSync)
            {
                if (ServiceReachable)
                {
                    try
                    {
                        var cts = AddOrReplaceCancellationTokenSource(nameof(UpdateSavedAddressAsync));
                        await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException exception)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.UpdateSavedAddressAsync - Push cancelled: {exception.Message}");
                    }
                    catch (MobileServicePushFailedException exception)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.UpdateSavedAddressAsync() - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
                        await CheckClientConnectionAsync(nameof(UpdateSavedAddressAsync));
                    }
                    finally
                    {
                        RemoveCancellationTokenSource(nameof(UpdateSavedAddressAsync));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes locally under _doorfanSemaphore and then, unless dontSync is set, pushes. The
        /// result is true once the local delete has completed. A failing local delete throws
        /// AzureServiceException instead. Push errors and cancellation are only logged and do not
        /// change the returned value.
        /// </summary>
        public async Task<bool> DeleteDoorFanAsync(DoorFan doorFan, bool dontSync)
        {
            if (doorFan == null)
            {
                throw new ArgumentNullException("doorFan");
            }

            bool success = false;
            await _doorfanSemaphore.WaitAsync();
            try
            {
                await _doorfanTable.DeleteAsync(doorFan).ConfigureAwait(false);
                success = true;
            }
            catch (Exception ex)
            {
                throw new AzureServiceException(ex);
            }
            finally
            {
                if (_doorfanSemaphore.CurrentCount < 1)
                {
                    _doorfanSemaphore.Release();
                }
            }

            if (!dontSync)
            {
                // Unlike the update methods, this awaits CheckClientConnectionAsync before
                // pushing. When it returns false, the push is skipped and the method still returns
                // true.
                if (await CheckClientConnectionAsync(nameof(DeleteDoorFanAsync)))
                {
                    try
                    {
                        var cts = AddOrReplaceCancellationTokenSource(nameof(DeleteDoorFanAsync));
                        await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException exception)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.DeleteDoorFanAsync - Push cancelled: {exception.Message}");
                    }
                    catch (MobileServicePushFailedException exception)
                    {
                        // Push failures here are logged without a further connection check, and
                        // success keeps its true value.
                        LogDebugMessage($"rCloudMobileServiceClientBase.DeleteDoorFanAsync() - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
                    }
                    finally
                    {
                        RemoveCancellationTokenSource(nameof(DeleteDoorFanAsync));
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Delete a Saved Address from local store and, if allowed, the remote rCloud server
        /// </summary>
        /// <param name="address"></param>
        /// <param name="dontSync">If true, this method will not make local table transactions available for sync operations.</param>
        public async Task<bool> DeleteSavedAddressAsync(SavedAddress address, bool dontSync)
        {
            // The null check comes before the semaphore wait, as in the other write methods.
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            bool success = false;
            // Shares _addressSemaphore with UpdateSavedAddressAsync, so an update and a delete of
            // saved addresses queue on the same semaphore.
            await _addressSemaphore.WaitAsync();
            try
            {
                await _addressTable.DeleteAsync(address).ConfigureAwait(false);
                success = true;
            }
            catch (Exception ex)
            {
                throw new AzureServiceException(ex);
            }
            finally
            {
                if (_addressSemaphore.CurrentCount < 1)
                {
                    _addressSemaphore.Release();
                }
            }

            if (!dontSync)
            {
                // dontSync only skips this push; the local delete above has already happened. A
                // false connection check also skips the push but still returns true.
                if (await CheckClientConnectionAsync(nameof(DeleteSavedAddressAsync)))
                {
                    try
                    {
                        var cts = AddOrReplaceCancellationTokenSource(nameof(DeleteSavedAddressAsync));
                        await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException exception)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.DeleteSavedAddressAsync - Push cancelled: {exception.Message}");
                    }
                    catch (MobileServicePushFailedException exception)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.DeleteSavedAddressAsync() - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
                    }
                    finally
                    {
                        RemoveCancellationTokenSource(nameof(DeleteSavedAddressAsync));
                    }
                }
            }

            return success;
        }

        #endregion << SavedAdress >>


        #region << FlowEPFan Handling >>

        /// <summary>
        /// Deletes a FlowEPFan and its measurement ranges from the local store and, if allowed, pushes the change to the server.
        /// </summary>
        public async Task<bool> DeleteFlowEPFanAsync(FlowEPFan flowEPFan, bool dontSync)
        {

            if (flowEPFan == null)
            {
                throw new ArgumentNullException("flowEPFan");
            }

            LogDebugMessage($"rCloudMobileServiceClientBase.DeleteFlowEPFanAsync(flowEPFan:{flowEPFan.SerialNumber})");
            bool result = false;

            // Both semaphores are taken fan first, then range. Other code that takes both should
            // use the same order, or two callers can each wait on the one the other holds.
            await _flowEPFanSemaphore.WaitAsync();
            await _flowEPRangeSemaphore.WaitAsync();
            try
            {
                var flowEPFanId = flowEPFan.Id;
                
                // First delete the non-standard fan measurement ranges, to avoid parent integrity errors.
                var flowEPRanges = await _flowEPRangeTable.Where(f => f.FlowEPFanId == flowEPFanId).ToListAsync().ConfigureAwait(false);
                // Each matching range is deleted one at a time. An empty result deletes nothing,
                // and the fan delete still runs.
                foreach (FlowEPRange range in flowEPRanges)
                {
                    await _flowEPRangeTable.DeleteAsync(range).ConfigureAwait(false);
                }

                // If a range delete throws, the fan is left in place and the exception reaches the
                // caller as AzureServiceException.
                await _flowEPFanTable.DeleteAsync(flowEPFan).ConfigureAwait(false);

                // Unlike the other delete methods, the push runs inside the outer try while both
                // semaphores are still held, so fans and ranges stay locked for the length of the
                // network call.
                if (!dontSync)
                {
                    if (await CheckClientConnectionAsync(nameof(DeleteFlowEPFanAsync)))
                    {
                        // Only cancellation is handled here. A MobileServicePushFailedException
                        // escapes to the outer catch, which logs it and leaves result false even
                        // though the local deletes are done.
                        try
                        {
                            var cts = AddOrReplaceCancellationTokenSource(nameof(DeleteFlowEPFanAsync));
                            await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException exception)
                        {
                            LogDebugMessage($"rCloudMobileServiceClientBase.DeleteFlowEPFanAsync - Push cancelled: {exception.Message}");
                        }
                        finally
                        {
                            RemoveCancellationTokenSource(nameof(DeleteFlowEPFanAsync));
                        }
                    }
                }

                // Reached after the local deletes when the push was skipped, was cancelled or
                // succeeded.
                result = true;
            }
            catch (MobileServicePushFailedException exception)
            {
                // Push failures return false rather than throwing. Every other error, including
                // those from the local deletes, is wrapped in AzureServiceException.
                LogDebugMessage($"rCloudMobileServiceClientBase.DeleteFlowEPFanAsync - Push failed because of sync errors: {exception.PushResult.Errors.Count.ToString()} errors, message: {exception.Message}");
            }
            catch (Exception ex)
            {
                throw new AzureServiceException(ex);
            }
            finally
            {
                // Each semaphore is released only while its count is 0. Both releases sit in the
                // same finally, so both are freed whether the method returns or throws.
                if (_flowEPFanSemaphore.CurrentCount < 1)
                {
                    _flowEPFanSemaphore.Release();
                }
                if (_flowEPRangeSemaphore.CurrentCount < 1)
                {
                    _flowEPRangeSemaphore.Release();
                }
            }

            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(DeleteFlowEPFanAsync)} - Finished. Returning {result}.");
            return result;
        }

        /// <summary>
        /// Returns true if the specified FlowEPFan does not have any Door Fan or Envelope Tests referencing it.
        /// </summary>
        public async Task<bool> IsFlowEPFanSafeToDeleteAsync(FlowEPFan flowEPFan)
        {
            if (flowEPFan == null)
            {
                throw new ArgumentNullException("flowEPFan");
            }
            LogDebugMessage($"rCloudMobileServiceClientBase.IsFlowEPFanSafeToDeleteAsync(flowEPFan:{flowEPFan.Id})");

            bool isSafeToDelete = false;

            // A failed count call leaves -1, so the fan is not reported safe to delete.
            int count = -1;

            // Fans with this fixed company id are rejected before any server call, so no token
            // source is registered for them.
            if (flowEPFan.SelsatoCompanyId == "00000001-0001-0001-0001-000000000001")
            {
                // Never delete the master factory records.
                return false;
            }

            try
            {
                // The token is registered under this method's name so CancelRemoteOperations can
                // stop the count request. A cancellation lands in the catch below and leaves count
                // at -1.
                CancellationToken token = AddOrReplaceCancellationTokenSource(nameof(IsFlowEPFanSafeToDeleteAsync)).Token;
                // The count comes from GetTestCountForFlowEPFanApiAsync. Any exception it throws
                // is logged, not rethrown.
                count = await GetTestCountForFlowEPFanApiAsync(flowEPFan.Id, token);
            }
            catch (Exception ex)
            {
                LogDebugMessage($"rCloudMobileServiceClientBase.IsFlowEPFanSafeToDeleteAsync - EXCEPTION CAUGHT: {ex.ToString()}");
            }
            finally
            {
                RemoveCancellationTokenSource(nameof(IsFlowEPFanSafeToDeleteAsync));
            }

            // Only an exact zero is safe. For example, a count of 2 gives false, and the -1 left
            // by a failed call also gives false.
            isSafeToDelete = (count == 0);

            LogDebugMessage($"rCloudMobileServiceClientBase.IsFlowEPFanSafeToDeleteAsync - Finished");
            return isSafeToDelete;
        }

        /// <summary>
        /// Searches all FlowEPFan in the local data store and deletes any copies that are not being used (or associated with the specified FlowEPFan).
        /// </summary>
        /// <param name="flowEPFan">FlowEPFan whose serial number you would like to search for.</param>
        /// <param name="dontSync">True if you want to queue this transaction for online sync and False if this transaction has already been on the server and you don't want to send it again.</param>
        public async Task CheckDeleteFlowEPFanCopiesAsync(FlowEPFan flowEPFan, bool dontSync)
        {
            // The null check runs before the semaphore is taken.
            if (flowEPFan == null)
            {
                throw new ArgumentNullException("flowEPFan");
            }
            LogDebugMessage($"rCloudMobileServiceClientBase.CheckDeleteFlowEPFanCopiesAsync(flowEPFan.SerialNumber:{flowEPFan.SerialNumber})");

            // The semaphore is held only for the query below. It is given back before the delete
            // loop because DeleteFlowEPFanAsync waits on this same semaphore.
            await _flowEPFanSemaphore.WaitAsync();
            // Tracks whether this call still holds the semaphore, so finally releases it only when
            // the early release did not run.
            bool fanTaken = true;
            // A null SerialNumber makes ToLower throw inside this try. The exception is logged,
            // and finally releases the semaphore because fanTaken is still true.
            try
            {
                // Get all FlowEPFans with the same serial number as this one.
                string querySerial = flowEPFan.SerialNumber.ToLower();
                // Matches the same SelsatoFanId and the serial number compared in lower case on
                // both sides, so "AB12" and "ab12" count as one fan; factory company rows are
                // excluded. Nothing filters by Id, so flowEPFan itself is in the list when it
                // matches and is checked like any other copy.
                List<FlowEPFan> flowEPFanList = await _flowEPFanTable.Where(f => f.SelsatoFanId == flowEPFan.SelsatoFanId && f.SerialNumber.ToLower() == querySerial && f.SelsatoCompanyId != "00000001-0001-0001-0001-000000000001").ToListAsync().ConfigureAwait(false);
            
                // Early release once the query is done; from here on, the loop runs without
                // holding the fan semaphore.
                if (_flowEPFanSemaphore.CurrentCount < 1)
                {
                    _flowEPFanSemaphore.Release();
                    fanTaken = false;
                }

                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckDeleteFlowEPFanCopiesAsync)} - Found {flowEPFanList.Count} FlowEPFans for the same fan.");

                // Check to see if any can be deleted without breaking any tests.
                foreach (FlowEPFan existingCopy in flowEPFanList)
                {
                    // Each copy costs one server count call. A copy whose check fails or returns a
                    // nonzero count is skipped, not deleted.
                    if (await IsFlowEPFanSafeToDeleteAsync(existingCopy))
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.CheckDeleteFlowEPFanCopiesAsync - {existingCopy.Id} is safe to delete. Calling DeleteFlowEPFanAsync.");
                        // dontSync is passed through to each delete. An AzureServiceException from
                        // a delete lands in the catch below, which logs it and ends the loop, so
                        // later copies are not checked.
                        await DeleteFlowEPFanAsync(existingCopy, dontSync);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller gets no exception for a failed query
                // or delete.
                LogDebugMessage($"rCloudMobileServiceClientBase.CheckDeleteFlowEPFanCopiesAsync - EXCEPTION CAUGHT: {ex.ToString()}");
            }
            finally
            {
                // The flag stops a second release when the early release above has already
                // happened, even while another caller holds the semaphore by then.
                if (fanTaken)
                {
                    _flowEPFanSemaphore.Release();
                }
            }

            LogDebugMessage($"rCloudMobileServiceClientBase.CheckDeleteFlowEPFanCopiesAsync - Finished.");
        }

        #endregion << FlowEPFan Handling >>


        #region << Authentication >>

        /// <summary>
        /// Logs the user in at the rCloud service and returns the logged in user, or null if the service returned no values.
        /// </summary>
        public async Task<rCloudServiceUser> LoginUserAsync(string email, string password)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.LoginUserAsync()");

            rCloudServiceUser loggedInUser = null;
            MobileServiceClient authClient = null;
            MobileServiceClient rcloudClient = null;
            AppServiceHeaderHandler appServiceHandler = null;

            try
            {
                // A temporary client and header handler are built for the login call alone and
                // disposed in finally; the class's own client is not used.
                appServiceHandler = new AppServiceHeaderHandler(RCLOUDAPPKEY);
                authClient = new MobileServiceClient(RCLOUDAPPURL, appServiceHandler);

                // A null email or password is sent as an empty string rather than a JSON null.
                var credentials = new JObject
                {
                    ["emailAddress"] = email ?? string.Empty,
                    ["password"] = password ?? string.Empty
                };

                // No cancellation token is registered, so CancelRemoteOperations cannot stop the
                // login. A TaskCanceledException from this call is mapped to ResponseTimeout
                // below.
                JToken response = await authClient.InvokeApiAsync(AccountLoginApiRoute, credentials, CancellationToken.None).ConfigureAwait(false);

                // A response without values skips every check and returns null, leaving the
                // current user unchanged.
                if (response.HasValues)
                {
                    // Only a Message containing the not-activated text stops the login here. Any
                    // other message is ignored, and the checks below continue.
                    if (response.Value<string>("Message") != null)
                    {
                        string message = response["Message"].ToString();
                        if (message.Contains("Account has not been activated"))
                        {
                            throw new LoginServiceException(LoginServiceResponse.NotActivated, message, HttpStatusCode.Unauthorized);
                        }
                    }

                    string accountId = response["UserId"].Value<string>();
                    bool hasRcloudAccess = false;

                    // A false IsRcloudAccount leaves hasRcloudAccess false, which ends in
                    // NoRcloudAccount below. A true value still requires a Technician row whose
                    // SelsatoAccountId equals the returned UserId.
                    if (response["IsRcloudAccount"].Value<bool>())
                    {
                        // The second client reuses the same header handler as the login client.
                        rcloudClient = new MobileServiceClient(RCLOUDAPPURL, appServiceHandler);
                        var technicians = await rcloudClient.GetTable<Technician>().Where(t => t.SelsatoAccountId == accountId).ToListAsync();
                        if (technicians.FirstOrDefault() != null)
                        {
                            hasRcloudAccess = true;
                        }
                        else
                        {
                            throw new LoginServiceException(LoginServiceResponse.TechnicianNotFound, "No technician record found that corresponds to this user account", HttpStatusCode.Unauthorized);
                        }
                    }

                    if (!hasRcloudAccess)
                    {
                        throw new LoginServiceException(LoginServiceResponse.NoRcloudAccount, "User account does not have rCloud enabled", HttpStatusCode.Unauthorized);
                    }

                    // The LoginResult string becomes the authentication token. SetServiceUserAsync
                    // with false stores it and runs GetTechnicianDataAsync, whose errors are only
                    // logged.
                    loggedInUser = new rCloudServiceUser(accountId) { AuthenticationToken = response["LoginResult"].Value<string>() };
                    await SetServiceUserAsync(loggedInUser, false);
                }
            }
            catch (TaskCanceledException exception)
            {
                // Catch order matters. TaskCanceledException is checked first, then service errors
                // with their HTTP status. LoginServiceException is rethrown unchanged, so the
                // specific responses thrown above are not rewrapped as Unauthorized by the last
                // catch.
                throw new LoginServiceException(LoginServiceResponse.ResponseTimeout, exception);
            }
            catch (MobileServiceInvalidOperationException exception)
            {
                throw new LoginServiceException(LoginServiceResponse.Unauthorized, exception.Message, exception.Response.StatusCode);
            }
            catch (LoginServiceException)
            {
                throw;
            }
            catch (Exception exception)
            {
                // Anything else becomes Unauthorized, including the ArgumentException
                // SetServiceUserAsync throws for an empty UserId or token.
                throw new LoginServiceException(LoginServiceResponse.Unauthorized, exception);
            }
            finally
            {
                // Runs on success and failure alike. The handler is disposed after both clients
                // that were built with it.
                authClient?.Dispose();
                rcloudClient?.Dispose();
                appServiceHandler?.Dispose();
            }

            return loggedInUser;
        }

        /// <summary>
        /// Clears the id and token fields, then calls ClearUserData. Also reached from
        /// IsUserAuthenticationValid when a token has expired.
        /// </summary>
        public void LogoutUser()
        {
            AuthenticatedUserId = string.Empty;
            AuthenticationTokenString = string.Empty;
            ClearUserData();
        }

        /// <summary>
        /// Sets the current user, then loads data. With refreshUserData, it awaits
        /// InitLocalStoreAsync(true) and lets its errors propagate. Otherwise it runs
        /// GetTechnicianDataAsync under a registered token and only logs failures.
        /// </summary>
        public async Task SetServiceUserAsync(rCloudServiceUser user, bool refreshUserData = false)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(SetServiceUserAsync)}(refreshUserData:{refreshUserData})");

            // An invalid user throws before either field changes, so the previous user stays set.
            if (user == null || string.IsNullOrEmpty(user.UserId) || string.IsNullOrEmpty(user.AuthenticationToken))
            {
                throw new ArgumentException("Invalid user");
            }

            AuthenticatedUserId = user.UserId;
            AuthenticationTokenString = user.AuthenticationToken;

            if (refreshUserData)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SetServiceUserAsync - refreshUserData is true. Calling InitLocalStoreAsync(true)");
                await InitLocalStoreAsync(true);
            }
            else
            {
                try
                {
                    var cts = AddOrReplaceCancellationTokenSource(nameof(SetServiceUserAsync));
                    await GetTechnicianDataAsync(cts.Token);
                }
                catch (Exception ex)
                {
                    LogDebugMessage($"rCloudMobileServiceClientBase.SetServiceUserAsync - EXCEPTION: {ex.Message}");
                }
                finally
                {
                    RemoveCancellationTokenSource(nameof(SetServiceUserAsync));
                }
            }
        }

        /// <summary>
        /// Sets only AuthenticatedUserId; AuthenticationTokenString keeps whatever value it had.
        /// Unlike SetServiceUserAsync, this needs no token and does not call
        /// GetTechnicianDataAsync.
        /// </summary>
        public async Task SetOfflineServiceUserAsync(string userId)
        {
            LogDebugMessage($"rCloudMobileServiceClientBase.SetOfflineServiceUserAsync(userId:{userId}) - Calling InitLocalStoreAsync(false)");
            AuthenticatedUserId = userId;
            await InitLocalStoreAsync(false);
        }

        /// <summary>
        /// user must be non-null; only its token is checked, through the string overload.
        /// </summary>
        public bool IsUserAuthenticationValid(rCloudServiceUser user)
        {
            return IsUserAuthenticationValid(user.AuthenticationToken);
        }

        /// <summary>
        /// Returns true if the token has not expired yet. An expired token logs the user out.
        /// </summary>
        public bool IsUserAuthenticationValid(string authenticationToken)
        {
            bool isValid;
            try
            {
                // The expiry read from the token is compared with local DateTime.Now. A token
                // expiring at any moment after now counts as valid.
                isValid = JWTHelpers.GetExpirationDateFromZUMOToken(authenticationToken) > DateTime.Now;

                // An expired token logs the user out as a side effect, so calling this check can
                // clear user data.
                if (!isValid)
                {
                    LogoutUser();
                }
            }
            catch (Exception ex)
            {
                LogDebugMessage($"IsAuthenticationValid() - Caught exception {ex.Message}");
                // A token that cannot be read returns false without calling LogoutUser.
                isValid = false;
            }

            return isValid;
        }

        private async Task GetTechnicianDataAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianDataAsync - Starting");
            LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianDataAsync - Calling InitLocalStoreAsync(false)");
            // InitLocalStoreAsync(false) must finish before any sync. SyncTechnicianAsync then
            // runs on its own, whether or not the service is reachable.
            await InitLocalStoreAsync(false);

            await SyncTechnicianAsync(AuthenticatedUserId, token);

            if (ServiceReachable)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianDataAsync - Service reachable. Starting technician data sync.");
                // All six sync tasks start when this list is built and run concurrently. WhenAll
                // waits for all of them and rethrows a failure, which SetServiceUserAsync catches
                // and logs.
                var syncTasks = new List<Task>
                {
                    SyncAccuracyLevelsAsync(token),
                    SyncBuildingTypesAsync(token),
                    SyncTestTypesAsync(token),
                    SyncStandardsAuthoritiesAsync(token),
                    SyncUserPreferencesAsync(AuthenticatedUserId, token),
                    SyncFactoryFlowEPFansAsync(token)
                };
                await Task.WhenAll(syncTasks).ConfigureAwait(false);
            }
            else
            {
                LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianDataAsync - Service not reachable. Skipping technician data sync.");
            }

            LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianDataAsync - Finished");
        }

        #endregion << Authentication >>


        #region << Versioning >>

        /// <summary>
        /// Sends the app's source id and four version numbers to the versions API and returns the
        /// first DTO of a successful result. It returns null when the call fails or is cancelled,
        /// when the response cannot be deserialized, when the result is not Successful, or when
        /// DTOs is empty.
        /// </summary>
        async Task<AppVersions> CheckAppVersionAsync(string appSourceId, int appMajor, int appMinor, int appRevision, int appBuild, CancellationToken token)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckAppVersionAsync)}(appSourceId:{appSourceId}, appMajor:{appMajor}, appMinor:{appMinor}, appRevision:{appRevision}, appBuild:{appBuild})");

            AppVersions appversions = null;

            // A separate client with its own header handler makes this call, and the using block
            // disposes the client afterward.
            using (MobileServiceClient client = new MobileServiceClient(RCLOUDAPPURL, new AppServiceHeaderHandler(RCLOUDAPPKEY)))
            {

                var payload = JObject.FromObject(new AppVersion { AppSourceId = appSourceId, ClientMajorVersion = appMajor, ClientMinorVersion = appMinor, ClientRevisionVersion = appRevision, ClientBuildNumber = appBuild });

                JToken response = null;
                try
                {
                    response = await client.InvokeApiAsync(AppVersionsApiRoute, payload, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException exception)
                {
                    LogDebugMessage($"rCloudMobileServiceClientBase.CheckAppVersionAsync - API call cancelled: {exception.Message}");
                }
                catch (Exception exception)
                {
                    LogDebugMessage($"rCloudMobileServiceClientBase.CheckAppVersionAsync - EXCEPTION: {exception.Message}");
                }

                // This default is replaced when a response exists. When response is null, it is
                // never read, so appversions stays null.
                RcloudApiResult<AppVersions> ok = new RcloudApiResult<AppVersions>();

                if (response != null)
                {
                    try
                    {
                        ok = response.ToObject<RcloudApiResult<AppVersions>>();
                    }
                    catch(Exception ex)
                    {
                        LogDebugMessage(ex.Message);
                        // Setting ok to null makes the check below fail, so a malformed response
                        // returns null.
                        ok = null;
                    }

                    if (ok?.Result == RcloudApiResultEnum.Successful)
                    {
                        // Only the first DTO is used. For example, two DTOs give DTOs[0], and zero
                        // DTOs give null.
                        appversions = (ok.DTOs.Count > 0) ? ok.DTOs[0] : null;
                    }
                }
            }
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckAppVersionAsync)} - Finished");
            return appversions;
        }

        /// <summary>
        /// Assuming the caller app is appsource specified by the appSourceId parameters, return the AppVersion record of the latest PUBLISHED version from the server.
        /// </summary>
        public async Task<AppVersion> GetPublishedAppVersionAsync(string appSourceId, int appMajor, int appMinor, int appRevision, int appBuild)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(GetPublishedAppVersionAsync)}(appSourceId:{appSourceId}, appMajor:{appMajor}, appMinor:{appMinor}, appRevision:{appRevision}, appBuild:{appBuild})");

            // Registered under this method's name before the call so CancelRemoteOperations can
            // cancel the version request; finally removes it again.
            var cts = AddOrReplaceCancellationTokenSource(nameof(GetPublishedAppVersionAsync));

            AppVersions versions = null;
            try
            {
                versions = await CheckAppVersionAsync(appSourceId, appMajor, appMinor, appRevision, appBuild, cts.Token);
            }
            catch (Exception ex)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(GetPublishedAppVersionAsync)} - EXCEPTION: {ex.Message}");
            }
            finally
            {
                RemoveCancellationTokenSource(nameof(GetPublishedAppVersionAsync));
            }
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(GetPublishedAppVersionAsync)} - Finished");
            // Every failure path in CheckAppVersionAsync yields null versions, and therefore a
            // null result here.
            return (versions != null) ? versions.PublishedAppVersion : null;
        }

        #endregion << Versioning >>

        #region << IDisposable Support >>

        #region Methods

        /// <summary>
        /// disposedValue makes a second call a no-op. With disposing true, the header handler and
        /// client are disposed first, then each semaphore listed below.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    _authHeaderHandler?.Dispose();
                    _rCloudClient?.Dispose();

                    _accuracySemaphore.Dispose();
                    _baselineSemaphore.Dispose();
                    _buildingSemaphore.Dispose();
                    _doorfanSemaphore.Dispose();
                    _errorreportSemaphore.Dispose();
                    _pressureSemaphore.Dispose();
                    _addressSemaphore.Dispose();
                    _technicianSemaphore.Dispose();
                    _testSemaphore.Dispose();
                    _locationSemaphore.Dispose();
                    _testTypeSemaphore.Dispose();
                    _preferenceSemaphore.Dispose();
                    _title24DuctTestSemaphore.Dispose();
                    _title24BlowerTestSemaphore.Dispose();
                    _standardsAuthoritySemaphore.Dispose();
                    _authorityIdSemaphore.Dispose();
                    _attmaBlowerTestSemaphore.Dispose();
                    _iso9972BlowerTestSemaphore.Dispose();
                    _testDataSetSemaphore.Dispose();
                    _flowEPFanSemaphore.Dispose();
                    _flowEPRangeSemaphore.Dispose();
                    _exhaustFanTestDataSetSemaphore.Dispose();
                    _resnet380BlowerTestSemaphore.Dispose();
                    _resnet380DuctTestSemaphore.Dispose();
                    _connectionCheckSemaphore.Dispose();
                    _resnet380_2019BlowerTestSemaphore.Dispose();

                }
                // Set even when disposing is false, so a later Dispose(true) does nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            // If disposing equals true, dispose all managed and unmanaged resources.

            Dispose(true);
        }

        #endregion Methods

        #endregion << IDisposable Support >>


        #region << CancellationToken Operations >>

        /// <summary>
        /// Gives the caller a fresh source and registers it under key, replacing and disposing any
        /// source already there.
        /// </summary>
        private CancellationTokenSource AddOrReplaceCancellationTokenSource(string key)
        {
            LogDebugMessage($"rCloudMobileServiceClientBase.AddOrReplaceCancellationTokenSource(key:{key})");

            var cts = new CancellationTokenSource();

            // The new source is registered only when removal reports success, which includes the
            // key being absent. If removal fails, or TryAdd loses to a concurrent add under the
            // same key, the source is still returned, but CancelRemoteOperations cannot reach it.
            if (RemoveCancellationTokenSource(key))
            {
                _tokenSourceDictionary.TryAdd(key, cts);
            }

            LogDebugMessage("rCloudMobileServiceClientBase.AddOrReplaceCancellationTokenSource - Finished");

            return cts;
        }

        /// <summary>
        /// Returns true when the key is absent or its entry was removed. Returns false when
        /// TryRemove found nothing or an exception was caught. A removed source is disposed in
        /// finally.
        /// </summary>
        private bool RemoveCancellationTokenSource(string key)
        {
            bool success = false;
            CancellationTokenSource cts = null;

            try
            {
                // Remove and dispose the cancellation token source registered for this operation name.
                if (_tokenSourceDictionary.ContainsKey(key))
                {
                    LogDebugMessage($"rCloudMobileServiceClientBase.RemoveCancellationTokenSource(key:{key})");


                    // ContainsKey and TryRemove are separate steps, so another thread can remove
                    // the entry in between; TryRemove then returns false and cts stays null.
                    success = _tokenSourceDictionary.TryRemove(key, out cts);

                    LogDebugMessage($"rCloudMobileServiceClientBase.RemoveCancellationTokenSource(key:{key} - removing CancellationTokenSource completed");
                }
                else
                {
                    success = true;
                }
            }

            catch (Exception exception)
            {
                LogDebugMessage($"rCloudMobileServiceClientBase.RemoveCancellationTokenSource() - EXCEPTION: {exception.Message}");
            }
            finally
            {
                cts?.Dispose();
            }

            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(RemoveCancellationTokenSource)} - Finished. Returning {success}.");

            return success;
        }


        /// <summary>
        /// Requests cancellation on each registered source not already cancelled. Entries stay in
        /// the dictionary; the owning operation's finally block removes them.
        /// </summary>
        public void CancelRemoteOperations()
        {
            LogDebugMessage($"rCloudMobileServiceClientBase.CancelRemoteOperations() - Started");

            LogDebugMessage($"rCloudMobileServiceClientBase.CancelRemoteOperations() - _tokenSourceDictionary.Count: {_tokenSourceDictionary.Count.ToString()}");

            if (_tokenSourceDictionary.Count > 0)
            {
                // Enumerating a ConcurrentDictionary does not throw while other threads add or
                // remove entries, so the loop can run during active operations.
                foreach (var cts in _tokenSourceDictionary)
                {
                    try
                    {
                        if (cts.Value != null && !cts.Value.IsCancellationRequested)
                        {
                            LogDebugMessage($"rCloudMobileServiceClientBase.CancelRemoteOperations - requesting cancellation for key: {cts.Key}");
                            // Cancel on a source disposed by a concurrent removal throws
                            // ObjectDisposedException. The catch below logs it, and the loop moves
                            // to the next entry.
                            cts.Value.Cancel();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.CancelRemoteOperations - EXCEPTION: {ex.Message}");
                    }
                }
            }

            LogDebugMessage($"rCloudMobileServiceClientBase.CancelRemoteOperations() - Finished");

        }

        #endregion

        #region << Connection Checking Helpers >>

        /// <summary>
        /// Runs DoHTTPWebRequestAsync one caller at a time under _connectTestSemaphore and turns
        /// any exception into false. msTimeOut and id are passed to the request, and id also
        /// appears in the error log.
        /// </summary>
        private async Task<bool> TestConnectionHTTPAsync(int msTimeOut, string id)
        {
            await _connectTestSemaphore.WaitAsync();

            bool connected = false;
            try
            {
                connected = await DoHTTPWebRequestAsync(msTimeOut, id).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                connected = false;
                LogDebugMessage($"$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$ rCloudMobileServiceClientBase.TestConnectionHTTPAsync exception: {exception.Message} {id}");
            }
            finally
            {
                // Same guarded release as elsewhere: the semaphore is released only while its
                // count is 0.
                if (_connectTestSemaphore.CurrentCount < 1)
                {
                    _connectTestSemaphore.Release();
                }
            }

            return connected;
        }

        #endregion
    }
}
