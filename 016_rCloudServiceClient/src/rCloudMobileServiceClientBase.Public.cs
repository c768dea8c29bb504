/*
 * Inserts test records with their child data, door fans, saved addresses, FlowEP fans and error
 * reports into local offline sync tables, then pushes pending changes to the mobile service. The
 * insert methods check their argument before touching any table and throw ArgumentNullException or
 * ArgumentException on bad input. Access to each table is serialized by its own semaphore, which
 * is held only around that table's local writes. Most methods register a cancellation token source
 * under their method name and remove it again in a finally block. InsertTestAsync syncs first,
 * writes the parent test, links each child record to the parent's Id, pushes, and on failure asks
 * the server whether the test arrived before it throws.
 */
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace rCloudServiceClient
{
	public partial class rCloudMobileServiceClientBase
	{
		#region IrCloudMobileServiceClient
		/// <summary>
		/// Validates the test, fills in a factory FlowEP fan when none is given, and skips the
		/// insert when a test with the same PendingId is already stored locally. Errors from
		/// syncing, inserting or pushing are collected and thrown after cleanup, unless the server
		/// turns out to hold the test already.
		/// </summary>
		public async Task InsertTestAsync(global::rCloudServiceClient.DataModel.Test test)
		{
			LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync() - Starting");

			#region Input validation

			if (test == null)
				throw new ArgumentNullException(nameof(test));

			// Exhaust fan tests skip the fan model, pressure target and accuracy level rules and
			// the FlowEP fan lookup; every other test needs all three and goes through the lookup.
			if (!test.IsExhaustFanTest && String.IsNullOrWhiteSpace(test.FanModel))
				throw new ArgumentException("Test fan model is missing");

			if (String.IsNullOrWhiteSpace(test.CompanyId))
				throw new ArgumentException("Test requires valid company info");

			if (test.TestDate == DateTimeOffset.MinValue)
				throw new ArgumentException("Test date is invalid or missing");

			// Either the related object or its Id is enough, here and in the two checks below; the
			// test is rejected only when both are missing.
			if (test.Technician == null && String.IsNullOrWhiteSpace(test.TechnicianId))
				throw new ArgumentException("Test requires valid technician info");

			if (test.TestLocation == null && String.IsNullOrWhiteSpace(test.TestLocationId))
				throw new ArgumentException("Test location is missing or invalid");

			if (test.TestType == null && String.IsNullOrWhiteSpace(test.TestTypeId))
				throw new ArgumentException("Test requires valid test type info");

			if (!test.IsExhaustFanTest)
			{
				// A null PressureTargets array and an empty one both fail this check.
				if (test.PressureTargets == null || test.PressureTargets.Length <= 0)
					throw new ArgumentException("Test requires at least one pressure target");
			}

			// Runs only when the TestLocation object is set, so a location given only by
			// TestLocationId is not checked for a verified address.
			if (test.TestLocation != null && String.IsNullOrWhiteSpace(test.TestLocation.VerifiedAddress)
				&& !test.TestLocation.IsNewConstruction)
			{
				throw new ArgumentException("Test address must be verified or marked as new construction");
			}

			if (!test.IsExhaustFanTest && test.AccuracyLevel == null && String.IsNullOrWhiteSpace(test.AccuracyLevelId))
				throw new ArgumentException("Test requires valid accuracy level");

			// When neither FlowEPFan nor FlowEPFanId is set, the current factory fan for FanModel
			// is looked up; if none is found, the test is still inserted without one.
			if(!test.IsExhaustFanTest && test.FlowEPFan == null && String.IsNullOrWhiteSpace(test.FlowEPFanId))
			{
				var fan = await FindCurrentFactoryFlowEPFanByModelAsync(test.FanModel);
				if (fan != null)
				{
					test.FlowEPFan = fan;
					test.FlowEPFanId = fan.Id;
				}
			}

			if(test.IsTitle24Test)
			{
				if (test.IsDuctTest && test.Title24DuctTest == null)
					throw new ArgumentException("Title 24 duct test must contain valid Title24DuctTest data");

                // A Title 24 test that is neither a duct nor a multi-point test needs blower door
                // data. For example, IsDuctTest false with IsMultiPointTest true passes without
                // it.
                if (!test.IsDuctTest && !test.IsMultiPointTest && test.Title24BlowerDoorTest == null)
                    throw new ArgumentException("Title 24 blower door test must contain valid Title24BlowerDoorTest data");
            }

            if (test.IsATTMATest && test.ATTMABlowerDoorTest == null)
                throw new ArgumentException("ATTMA test must contain valid ATTMABlowerDoorTest data");

            if (test.IsISO9972Test && test.ISO9972BlowerDoorTest == null)
                throw new ArgumentException("ISO9972 test must contain valid ISO9972BlowerDoorTest data");

            if (test.IsExhaustFanTest && test.ExhaustFanTestDataSets.Length == 0)
                throw new ArgumentException("Exhaust fan test must contain valid ExhaustFanTestDataSets data");

			// Each RESNET flag needs its matching data object; the flags are checked one by one,
			// so a test with several flags set must carry every matching object.
			if (test.IsResnet380BlowerDoorTest && test.Resnet380BlowerDoorTest == null)
				throw new ArgumentException("RESNET 380 Blower Door test must contain valid Resnet380BlowerDoorTest data");

			if (test.IsResnet380DuctTest && test.Resnet380DuctTest == null)
				throw new ArgumentException("RESNET 380 Duct test must contain valid Resnet380DuctTest data");

			if (test.IsResnet380_2019BlowerDoorTest && test.Resnet380_2019BlowerDoorTest == null)
				throw new ArgumentException("RESNET 380-2019 Blower Door test must contain valid Resnet380_2019BlowerDoorTest data");

			#endregion

			#region Data preparation
			// Child records are captured in locals before any insert, so each can be stamped with
			// the parent's Id and TechnicianId and written to its own table.
			rCloudServiceClient.DataModel.Title24DuctTest title24DuctData;
            rCloudServiceClient.DataModel.Title24BlowerDoorTest title24BlowerData;
            rCloudServiceClient.DataModel.ATTMABlowerDoorTest attmaBlowerDoorTest;
			rCloudServiceClient.DataModel.ISO9972BlowerDoorTest iso9972BlowerDoorTest;
			rCloudServiceClient.DataModel.ExhaustFanTestDataSet[] exhaustFanTestDataSets;
			rCloudServiceClient.DataModel.Resnet380BlowerDoorTest resnet380BlowerDoorTest;
			rCloudServiceClient.DataModel.Resnet380DuctTest resnet380DuctTest;
			rCloudServiceClient.DataModel.Resnet380_2019BlowerDoorTest resnet380_2019BlowerDoorTest;

            title24DuctData = test.Title24DuctTest;
            title24BlowerData = test.Title24BlowerDoorTest;
            attmaBlowerDoorTest = test.ATTMABlowerDoorTest;
			iso9972BlowerDoorTest = test.ISO9972BlowerDoorTest;
			exhaustFanTestDataSets = test.ExhaustFanTestDataSets;
			resnet380BlowerDoorTest = test.Resnet380BlowerDoorTest;
			resnet380DuctTest = test.Resnet380DuctTest;
			resnet380_2019BlowerDoorTest = test.Resnet380_2019BlowerDoorTest;
            // OSVersion always comes from the device at insert time and replaces any value the
            // caller set.
            test.OSVersion = DeviceOSVersion;
			#endregion

			// Failures inside the insert-and-push block are stored here instead of being thrown.
			// This lets semaphores and the token source be released first, and lets the server be
			// checked before the error is rethrown.
			AzureServiceException exceptionToThrow = null;
			bool skipInsert = false;
			// One flag per semaphore records whether this call took it, so the outer finally block
			// releases only those.
			bool testHeld = false, title24DuctHeld = false, title24BlowerHeld = false, attmaHeld = false, iso9972Held = false, exhaustFanHeld = false, resnet380BlowerHeld = false, resnet380DuctHeld = false, resnet380_2019BlowerHeld = false;

			// A new test gets a fresh GUID as PendingId. A test that already has one is looked up
			// in the local table to detect a repeated submission.
			if (String.IsNullOrWhiteSpace(test.PendingId))
				test.PendingId = Guid.NewGuid().ToString();
			else
			{
				global::rCloudServiceClient.DataModel.Test duplicateTest = null;
				await _testSemaphore.WaitAsync();
				try
				{
					// Reads the local table only. A match sets skipInsert, but the sync and push
					// below still run.
					duplicateTest = (await _testTable.Where(t => t.PendingId == test.PendingId).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
				}
				finally
				{
					if (_testSemaphore.CurrentCount < 1)
						_testSemaphore.Release();
				}

				if(duplicateTest != null)
				{
					LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - Found duplicate test. Skipping insert.");
					skipInsert = true;
				}
			}

			try
			{
				// Registers a token source under this method's name; the outer finally block
				// removes it on every exit path.
				var cts = AddOrReplaceCancellationTokenSource("InsertTestAsync");
				var token = cts.Token;
				await SyncTestDataAsync(AuthenticatedUserId, token);

				// The insert is skipped if the token was cancelled during the sync. The push below
				// checks the same token, so it is skipped as well.
				if (token.IsCancellationRequested)
				{
					LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - Cancellation requested. Skipping test data insert.");
					skipInsert = true;
				}

				if (!skipInsert)
				{
					// The test table semaphore stays held through all child inserts until the
					// outer finally, not just for the parent insert.
					await _testSemaphore.WaitAsync();
					testHeld = true;

					// The parent is inserted first because every child below copies test.Id after
					// this call.
					await _testTable.InsertAsync(test).ConfigureAwait(false);
					// Copies the nested location's Id into TestLocationId when only the location
					// object was supplied.
					if (test.TestLocation != null && string.IsNullOrEmpty(test.TestLocationId))
					{
						test.TestLocationId = test.TestLocation.Id;
					}

					// Each child block follows the same order: stamp TechnicianId and TestId, take
					// that table's semaphore, set its held flag, then insert. If one insert
					// throws, later children are not written, and this method does not remove the
					// ones already inserted.
					if (title24DuctData != null)
					{
						title24DuctData.TechnicianId = test.TechnicianId;
						title24DuctData.TestId = test.Id;
						await _title24DuctTestSemaphore.WaitAsync();
						title24DuctHeld = true;
						await _title24DuctTestTable.InsertAsync(title24DuctData).ConfigureAwait(false);
					}

					if (title24BlowerData != null)
					{
						title24BlowerData.TechnicianId = test.TechnicianId;
						title24BlowerData.TestId = test.Id;
						await _title24BlowerTestSemaphore.WaitAsync();
						title24BlowerHeld = true;
						await _title24BlowerDoorTestTable.InsertAsync(title24BlowerData).ConfigureAwait(false);
					}

					if (attmaBlowerDoorTest != null)
					{
						attmaBlowerDoorTest.TechnicianId = test.TechnicianId;
						attmaBlowerDoorTest.TestId = test.Id;
						await _attmaBlowerTestSemaphore.WaitAsync();
						attmaHeld = true;
						await _attmaBlowerDoorTestTable.InsertAsync(attmaBlowerDoorTest).ConfigureAwait(false);
					}

					if (iso9972BlowerDoorTest != null)
					{
						iso9972BlowerDoorTest.TechnicianId = test.TechnicianId;
						iso9972BlowerDoorTest.TestId = test.Id;
						await _iso9972BlowerTestSemaphore.WaitAsync();
						iso9972Held = true;
						await _iso9972BlowerDoorTestTable.InsertAsync(iso9972BlowerDoorTest).ConfigureAwait(false);
					}

					if (exhaustFanTestDataSets != null && exhaustFanTestDataSets.Length > 0)
					{
						// All data sets share a single semaphore acquisition. With three sets, the
						// semaphore is taken once and three rows are inserted, each tagged with
						// the same TestId.
						await _exhaustFanTestDataSetSemaphore.WaitAsync();
						exhaustFanHeld = true;
						for (int i = 0; i < exhaustFanTestDataSets.Length; i++)
						{
							exhaustFanTestDataSets[i].TechnicianId = test.TechnicianId;
							exhaustFanTestDataSets[i].TestId = test.Id;
							await _exhaustFanTestDataSetTable.InsertAsync(exhaustFanTestDataSets[i]).ConfigureAwait(false);
						}
					}

					if (resnet380BlowerDoorTest != null)
					{
						resnet380BlowerDoorTest.TechnicianId = test.TechnicianId;
						resnet380BlowerDoorTest.TestId = test.Id;
						await _resnet380BlowerTestSemaphore.WaitAsync();
						resnet380BlowerHeld = true;
						await _resnet380BlowerDoorTestTable.InsertAsync(resnet380BlowerDoorTest).ConfigureAwait(false);
					}

					if (resnet380DuctTest != null)
					{
						resnet380DuctTest.TechnicianId = test.TechnicianId;
						resnet380DuctTest.TestId = test.Id;
						await _resnet380DuctTestSemaphore.WaitAsync();
						resnet380DuctHeld = true;
						await _resnet380DuctTestTable.InsertAsync(resnet380DuctTest).ConfigureAwait(false);
					}

					if (resnet380_2019BlowerDoorTest != null)
					{
						resnet380_2019BlowerDoorTest.TechnicianId = test.TechnicianId;
						resnet380_2019BlowerDoorTest.TestId = test.Id;
						await _resnet380_2019BlowerTestSemaphore.WaitAsync();
						resnet380_2019BlowerHeld = true;
						try
						{
							await _resnet380_2019BlowerDoorTestTable.InsertAsync(resnet380_2019BlowerDoorTest).ConfigureAwait(false);
						}
						catch (Exception)
						{ 
							throw;
						
					    }
					}
				}

				// Pushes every pending local operation, not only this test's records, so changes
				// queued earlier also go out here.
				if (!token.IsCancellationRequested)
					await _rCloudClient.SyncContext.PushAsync(token).ConfigureAwait(false);

			}
			catch(OperationCanceledException cancelEx)
			{
				LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - Push cancelled: " + cancelEx.Message);
				// Covers cancellation during the sync as well as during the push; the verification
				// step below can still suppress this error.
				exceptionToThrow = new AzureServiceException("Upload cancelled because online status changed.", cancelEx);
			}
			catch (MobileServicePushFailedException pushEx)
			{
				// Builds one error report listing each table error's exceptionMessage, or its
				// message when that is absent. With two errors, the description is the header
				// ending in "2 errors:" followed by two lines, and the report is logged with
				// dontSync set.
				LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors, message: " + pushEx.Message);

                var pushResult = pushEx?.PushResult;

				MobileServiceTableOperationError tableError = null;
				if (pushResult?.Errors != null)
				{
					var tableErrors = pushResult.Errors.ToList();

                    // LogError
                    var errDescription = "rCloudMobileServiceClientBase.InsertTestAsync - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors:";
                    foreach (var tblErr in tableErrors)
                    {
                        if (tblErr.Result != null)
                        {
                            var msg = tblErr.Result.Value<string>("exceptionMessage") ?? tblErr.Result.Value<string>("message");
                            errDescription += Environment.NewLine + msg;
                        }
                    }

                    var errRep = new global::rCloudServiceClient.DataModel.ErrorReport(IxlaNex.Enum.ReportType.Error,
                            test.AppVersion,
                            GetOSPlatform(test.AppSourceId),
                            DeviceOSVersion,
                            test.TechnicianId,
                            new Exception(errDescription),
                            null,
                            false);
                    await LogErrorReportAsync(errRep, true);

                    // Only the first table error decides what is thrown and which queued item is
                    // discarded; this method does not discard the others.
                    tableError = tableErrors.FirstOrDefault(); 
				}

				if (tableError != null)
				{
					if (tableError.Result != null)
					{
						// An error that carries a server result is treated as a rejection: its
						// queued operation is cancelled and the local item is discarded. The
						// server's message then becomes the exception text.
						await tableError.CancelAndDiscardItemAsync();
						var msg = tableError.Result.Value<string>("exceptionMessage") ?? tableError.Result.Value<string>("message");
						// for now discard item
						exceptionToThrow = new AzureServiceException(msg, pushEx);
					}
					else
					{
						// With no server result, the connection status is refreshed before a
						// probable timeout is reported.
						await CheckClientConnectionAsync("InsertTestAsync");

						exceptionToThrow = new AzureServiceException("Push failed because of unretrievable sync errors. Probable timeout.", pushEx);
					}
				}
				else if (pushResult != null)
					exceptionToThrow = new AzureServiceException(
						$"Push failed because of unretrievable sync errors. Server returned error '{pushResult.Status.ToString()}'",
						pushEx);
				else
					exceptionToThrow = new AzureServiceException($"Push failed because of unretrievable sync errors.", pushEx);
			}
			catch (MobileServiceLocalStoreException localEx)
			{
				LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - EXCEPTION: " + localEx?.Message);
				// A failed local insert of the test or of any child lands here or in the general
				// catch below, wrapped without a custom message.
				exceptionToThrow = new AzureServiceException(localEx);
			}
			catch (Exception generalEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - EXCEPTION: " + generalEx?.Message);
                exceptionToThrow = new AzureServiceException(generalEx);
            }
			finally
			{
				// Any of these semaphores may or may not have been taken, depending on which child
				// records existed and where an exception stopped the insert. Each one is released
				// only if this call took it, so a path that never waited leaves it
				// untouched.
				if (testHeld)
					_testSemaphore.Release();

				if (title24DuctHeld)
					_title24DuctTestSemaphore.Release();

				if (title24BlowerHeld)
					_title24BlowerTestSemaphore.Release();

				if (attmaHeld)
					_attmaBlowerTestSemaphore.Release();

				if (iso9972Held)
					_iso9972BlowerTestSemaphore.Release();

				if (exhaustFanHeld)
					_exhaustFanTestDataSetSemaphore.Release();

				if (resnet380BlowerHeld)
					_resnet380BlowerTestSemaphore.Release();

				if (resnet380DuctHeld)
					_resnet380DuctTestSemaphore.Release();

				if (resnet380_2019BlowerHeld)
					_resnet380_2019BlowerTestSemaphore.Release();

				// Runs after all semaphore releases, so the token source for this name is dropped
				// whether the block succeeded, failed or was cancelled.
				RemoveCancellationTokenSource("InsertTestAsync");
			}

			// The stored error is thrown only if the test cannot be read back from the server or
			// its ExportId is still empty. If a saved test has an ExportId, the call ends normally
			// despite the earlier failure.
			if (exceptionToThrow != null)
			{
				//Verify if insert succeeded despite of exception.
				//This will be result of a cancellation, most likely probable timeout.
				global::rCloudServiceClient.DataModel.Test savedTest = null;
				bool verifyTestHeld = false;
				try
				{
					// Refreshes ServiceReachable. When the service is unreachable, no pull happens
					// and savedTest stays null, so the original error is thrown.
					await CheckClientConnectionAsync("InsertTestAsync");

					if (ServiceReachable)
					{
						await _testSemaphore.WaitAsync();
						verifyTestHeld = true;
						// Pulls only this test's row, using an incremental query id built from the
						// test Id, then reads the row back from the local table.
						await _testTable.PullAsync("techTests" + test.Id, _testTable.Where(t => t.Id == test.Id), false, CancellationToken.None);
						savedTest = (await _testTable.Where(t => t.Id == test.Id)
							.ToEnumerableAsync()).FirstOrDefault();
					}
				}
				catch (MobileServiceInvalidOperationException invalidOpEx)
				{
					// Errors during verification are only logged; they leave savedTest null, which
					// leads to rethrowing the original error.
					LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - EXCEPTION: " + invalidOpEx.Message);
				}
				catch (Exception ex)
				{
					LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - EXCEPTION: " + ex.Message);
				}
				finally
				{
					if (verifyTestHeld)
						_testSemaphore.Release();
				}

				if (savedTest == null || String.IsNullOrEmpty(savedTest.ExportId))
				{
					LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - Throwing ex: " + exceptionToThrow.Message);
					throw exceptionToThrow;
				}
			}

			LogDebugMessage("rCloudMobileServiceClientBase.InsertTestAsync - Finished");
		}

		/// <summary>
		/// Validation errors are thrown to the caller, and so is a failed local insert, wrapped in
		/// AzureServiceException. Push failures are only logged.
		/// </summary>
		public async Task InsertDoorFanAsync(global::rCloudServiceClient.DataModel.DoorFan doorFan, bool dontSync)
		{
			if (doorFan == null)
				throw new ArgumentNullException(nameof(doorFan));

			if (String.IsNullOrEmpty(doorFan.TechnicianId))
				throw new ArgumentException("doorFan requires valid TechnicianId");

			if (String.IsNullOrEmpty(doorFan.Model) || String.IsNullOrEmpty(doorFan.SerialNumber))
				throw new ArgumentException("doorFan requires valid Model & SerialNumber");

			// The outer catch rethrows only AzureServiceException. If SyncDoorFansAsync throws
			// anything else, the method logs it and returns without inserting the door fan.
			try
			{
				var cts = AddOrReplaceCancellationTokenSource("InsertDoorFanAsync");
				var token = cts.Token;
				// dontSync skips both the sync before the insert and the push after it, so the
				// door fan is written only to the local store.
				if (!dontSync)
					await SyncDoorFansAsync(AuthenticatedUserId, token);

				await _doorfanSemaphore.WaitAsync();
				try
				{
					await _doorfanTable.InsertAsync(doorFan).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					throw new AzureServiceException(ex);
				}
				finally
				{
					if (_doorfanSemaphore.CurrentCount < 1)
						_doorfanSemaphore.Release();
				}

				// The push also needs a reachable service and an uncancelled token; otherwise the
				// insert stays queued locally until a later push.
				if (!dontSync && ServiceReachable && !cts.IsCancellationRequested)
				{
					try
					{
						await _rCloudClient.SyncContext.PushAsync(token).ConfigureAwait(false);
					}
					catch (OperationCanceledException opCanEx)
					{
						LogDebugMessage("rCloudMobileServiceClientBase.InsertDoorFanAsync - Push cancelled: " + opCanEx.Message);
					}
					catch (MobileServicePushFailedException pushEx)
					{
						LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InsertDoorFanAsync)}() - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors, message: " + pushEx.Message);
						// After a failed push, the connection status is refreshed; the queued
						// insert is neither discarded nor reported to the caller.
						await CheckClientConnectionAsync("InsertDoorFanAsync");
					}
				}
			}
			catch (Exception ex)
			{
				LogDebugMessage("rCloudMobileServiceClientBase.InsertDoorFanAsync - EXCEPTION: " + ex.Message);
				if (ex is AzureServiceException)
					throw;
			}
			finally
			{
				RemoveCancellationTokenSource("InsertDoorFanAsync");
			}
		}

		/// <summary>
		/// This works like InsertDoorFanAsync: argument and insert errors are thrown, while push
		/// failures are only logged.
		/// </summary>
		public async Task InsertSavedAddressAsync(global::rCloudServiceClient.DataModel.SavedAddress address, bool dontSync)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			if (String.IsNullOrEmpty(address.TechnicianId))
				throw new ArgumentException("address requires valid TechnicianId");

			// Address, City and Country must be non-empty; no other address fields are checked.
			if (String.IsNullOrEmpty(address.Address) || String.IsNullOrEmpty(address.City) || String.IsNullOrEmpty(address.Country))
				throw new ArgumentException("address requires valid Address, City and Country");

			// As with door fans, a non-Azure exception from SyncAddressesAsync is logged and the
			// address is not inserted.
			try
			{
				var cts = AddOrReplaceCancellationTokenSource("InsertSavedAddressAsync");
				var token = cts.Token;
				if (!dontSync)
					await SyncAddressesAsync(AuthenticatedUserId, token);

				await _addressSemaphore.WaitAsync();
				try
				{
					await _addressTable.InsertAsync(address).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					throw new AzureServiceException(ex);
				}
				finally
				{
					if (_addressSemaphore.CurrentCount < 1)
						_addressSemaphore.Release();
				}

				// Without dontSync, a reachable service and an uncancelled token, the address
				// stays queued locally.
				if (!dontSync && ServiceReachable && !cts.IsCancellationRequested)
				{
					try
					{
						await _rCloudClient.SyncContext.PushAsync(token).ConfigureAwait(false);
					}
					catch (OperationCanceledException opCanEx)
					{
						LogDebugMessage("rCloudMobileServiceClientBase.InsertSavedAddressAsync - Push cancelled: " + opCanEx.Message);
					}
					catch (MobileServicePushFailedException pushEx)
					{
						LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InsertSavedAddressAsync)}() - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors, message: " + pushEx.Message);
						await CheckClientConnectionAsync("InsertSavedAddressAsync");
					}
				}
			}
			catch (Exception ex)
			{
				LogDebugMessage("rCloudMobileServiceClientBase.InsertSavedAddressAsync - EXCEPTION: " + ex.Message);
				if (ex is AzureServiceException)
					throw;
			}
			finally
			{
				RemoveCancellationTokenSource("InsertSavedAddressAsync");
			}
		}

		/// <summary>
		/// Returns true only when AddErrorReportAsync reports success. A null report returns false
		/// without waiting on the semaphore, and any exception from the add step is logged and
		/// turned into false.
		/// </summary>
		public async Task<bool> LogErrorReportAsync(global::rCloudServiceClient.DataModel.ErrorReport error, bool dontSync)
        {
			if (error == null)
				return false;

			bool reportLogged = false;
            try
            {
                await _errorreportSemaphore.WaitAsync();
				reportLogged = await AddErrorReportAsync(error);
            }
            catch (Exception ex)
            {
				LogDebugMessage(ex.Message);
				reportLogged = false;
            }
            finally
            {
				if (_errorreportSemaphore.CurrentCount < 1)
					_errorreportSemaphore.Release();
			}

			return reportLogged;
		}

		/// <summary>
		/// This method has no outer catch, so exceptions from the sync, the wrapped insert errors
		/// and connection-check errors all reach the caller. Only push cancellation and push
		/// failures are logged.
		/// </summary>
		public async Task InsertFlowEPFanAsync(global::rCloudServiceClient.DataModel.FlowEPFan flowEPFan, bool dontSync)
		{
			if (flowEPFan == null)
				throw new ArgumentNullException(nameof(flowEPFan));

			if (String.IsNullOrEmpty(flowEPFan.TechnicianId))
				throw new ArgumentException("flowEPFan requires valid TechnicianId");

			if (String.IsNullOrEmpty(flowEPFan.SelsatoCompanyId))
				throw new ArgumentException("flowEPFan requires valid SelsatoCompanyId");

			// SelsatoFanId must be positive; zero or a negative value is rejected together with a
			// missing SerialNumber or Model.
			if (String.IsNullOrEmpty(flowEPFan.SerialNumber) || String.IsNullOrEmpty(flowEPFan.Model) || flowEPFan.SelsatoFanId <= 0)
				throw new ArgumentException("flowEPFan requires valid SerialNumber, Model and SelsatoFanId");

			if (flowEPFan.FlowEPRanges.Length == 0)
				throw new ArgumentException("flowEPFan requires FlowEPRanges");

			LogDebugMessage($"rCloudMobileServiceClientBase.InsertFlowEPFanAsync(flowEPFan.SerialNumber:{flowEPFan.SerialNumber})");


			try
			{
                var cts = AddOrReplaceCancellationTokenSource("InsertFlowEPFanAsync");
                var token = cts.Token;
                if (!dontSync)
                    await SyncFlowEPFansAsync(AuthenticatedUserId, token);

                // Both semaphores are taken, fan first and then range, and held together while the
                // fan and all its ranges are written.
                await _flowEPFanSemaphore.WaitAsync(); // only needed for FanTable not for updating FanRange
                await _flowEPRangeSemaphore.WaitAsync(); // only needed for FanRange not for updating FanTable
                try
				{
					var ranges = flowEPFan.FlowEPRanges;
					// Ranges are detached so the fan row is written without them. Each range then
					// gets the Id the fan holds after its insert; with 3 ranges, that is one fan
					// insert followed by 3 range inserts.
					flowEPFan.FlowEPRanges = null;

					// insert fan
					await _flowEPFanTable.InsertAsync(flowEPFan).ConfigureAwait(false);

					// insert ranges
					foreach (var range in ranges)
					{
						range.FlowEPFanId = flowEPFan.Id;
						await _flowEPRangeTable.InsertAsync(range).ConfigureAwait(false);
					}
					// Reattaches the ranges as a new array once every range insert has succeeded.
					flowEPFan.FlowEPRanges = ranges.ToArray();
				}
				catch (Exception ex)
				{
					throw new AzureServiceException(ex);
				}
				finally
				{
					if (_flowEPFanSemaphore.CurrentCount < 1)
						_flowEPFanSemaphore.Release();

					if (_flowEPRangeSemaphore.CurrentCount < 1)
						_flowEPRangeSemaphore.Release();
				}

				// The push runs only without dontSync, with a reachable service and an uncancelled
				// token; otherwise the fan and its ranges stay queued locally.
				if (!dontSync && ServiceReachable && !cts.IsCancellationRequested)
				{
					try
					{
						await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
					}
					catch (OperationCanceledException opCanEx)
					{
						LogDebugMessage("rCloudMobileServiceClientBase.InsertFlowEPFanAsync - Push cancelled: " + opCanEx.Message);
					}
					catch (MobileServicePushFailedException pushEx)
					{
						LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InsertFlowEPFanAsync)}() - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors, message: " + pushEx.Message);
						await CheckClientConnectionAsync("InsertFlowEPFanAsync");
					}
				}
			}
			finally
			{
                RemoveCancellationTokenSource("InsertFlowEPFanAsync");
            }
			LogDebugMessage("rCloudMobileServiceClientBase.InsertFlowEPFanAsync - Finished");
		}

		/// <summary>
		/// Updates locally first and then pushes, unless dontSync is set or the service is
		/// unreachable. Unlike the inserts, no sync runs before the write and only the argument's
		/// null check is done.
		/// </summary>
		public async Task UpdateDoorFanAsync(global::rCloudServiceClient.DataModel.DoorFan doorFan, bool dontSync)
		{
			if (doorFan == null)
				throw new ArgumentNullException(nameof(doorFan));

			LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(UpdateDoorFanAsync)}(doorFan:{doorFan.Id}, dontSync:{dontSync})");

			await _doorfanSemaphore.WaitAsync();
			try
			{
				// A push failure raised by the local update is only logged; any other update error
				// is wrapped in AzureServiceException and thrown.
				await _doorfanTable.UpdateAsync(doorFan).ConfigureAwait(false);
			}
			catch (MobileServicePushFailedException pushEx)
			{
				LogDebugMessage("rCloudMobileServiceClientBase.UpdateDoorFanAsync - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors, message: " + pushEx.Message);
			}
			catch (Exception ex)
			{
				throw new AzureServiceException(ex);
			}
			finally
			{
				if (_doorfanSemaphore.CurrentCount < 1)
					_doorfanSemaphore.Release();
			}

			if (!dontSync && ServiceReachable)
			{
				try
				{
					// The token source is registered only when a push is attempted, and it is
					// removed in the finally block right after that push.
					var cts = AddOrReplaceCancellationTokenSource("UpdateDoorFanAsync");
					await _rCloudClient.SyncContext.PushAsync(cts.Token).ConfigureAwait(false);
				}
				catch (OperationCanceledException opCanEx)
				{
					LogDebugMessage("rCloudMobileServiceClientBase.UpdateDoorFanAsync - Push cancelled: " + opCanEx.Message);
				}
				catch (MobileServicePushFailedException pushEx)
				{
					LogDebugMessage("rCloudMobileServiceClientBase.UpdateDoorFanAsync - Push failed because of sync errors: " + pushEx.PushResult.Errors.Count + " errors, message: " + pushEx.Message);
					await CheckClientConnectionAsync("UpdateDoorFanAsync");
				}				
				finally
				{
					RemoveCancellationTokenSource("UpdateDoorFanAsync");
				}
			}
			LogDebugMessage("rCloudMobileServiceClientBase.UpdateDoorFanAsync - Finished.");
		}
        #endregion //IrCloudMobileServiceClient
    }
}
