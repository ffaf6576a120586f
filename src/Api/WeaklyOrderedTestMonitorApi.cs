/*
 * Decorates an ITestMonitor so that step creations reach it parent-first even when a child is sent
 * before its parent. A step whose parent has not yet been created is held in a pool keyed by the
 * parent's ID, and updates for held steps are held too. When the parent is created,
 * ResolveOperations releases its waiting children, their updates and, recursively, their own
 * children in the same batch. Every other call passes straight through. The state lives in
 * unsynchronized collections.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	internal class WeaklyOrderedTestMonitorApi : ITestMonitor
	{
		private readonly ITestMonitor _testMonitor;
		private bool _disposed;

		/// <summary>
		/// Step IDs already passed to the inner monitor for creation; a child is released only once
		/// its parent's ID is here.
		/// </summary>
		private readonly HashSet<string> _createdSteps = new HashSet<string>();
		/// <summary>
		/// Held creations keyed by the parent ID they wait on.
		/// </summary>
		private readonly Dictionary<string, List<StepCreateRequest>> _deferredCreationPool = new Dictionary<string, List<StepCreateRequest>>();
		/// <summary>
		/// IDs of steps whose creation is held; updates to any of these are held too.
		/// </summary>
		private readonly HashSet<string> _deferredSteps = new HashSet<string>();
		/// <summary>
		/// Held updates keyed by the step they target, released in arrival order right after that
		/// step's creation.
		/// </summary>
		private readonly Dictionary<string, List<StepUpdateRequest>> _deferredUpdatePool = new Dictionary<string, List<StepUpdateRequest>>();

		public WeaklyOrderedTestMonitorApi(ITestMonitor testMonitor)
		{
			if (testMonitor == null)
			{
				throw new ArgumentNullException(nameof(testMonitor));
			}
			_testMonitor = testMonitor;
		}

		public Error CreateTestResult(ResultCreateRequest request, out ResultResponse result)
		{
			return _testMonitor.CreateTestResult(request, out result);
		}

		public void UpdateTestResult(ResultUpdateRequest request)
		{
			_testMonitor.UpdateTestResult(request);
		}

		public void UpdateTestResults(List<ResultUpdateRequest> requests)
		{
			_testMonitor.UpdateTestResults(requests);
		}

		public void CreateTestSteps(List<StepCreateRequest> requests)
		{
			var requestsToPublish = new List<StepCreateRequest>();
			var updatesToPublish = new List<StepUpdateRequest>();

			foreach (StepCreateRequest request in requests)
			{
				// A root step (null or empty parent) or a child of a created step goes out now.
				// Example: batch [B with parent A, A as root] defers B under A, then publishing A
				// resolves B, so the inner monitor receives [A, B].
				if (string.IsNullOrEmpty(request.ParentId) || _createdSteps.Contains(request.ParentId))
				{
					requestsToPublish.Add(request);
					_createdSteps.Add(request.StepId);

					ResolveOperations(request, out List<StepCreateRequest> resolvedCreations, out List<StepUpdateRequest> resolvedUpdates);

					requestsToPublish.AddRange(resolvedCreations);
					updatesToPublish.AddRange(resolvedUpdates);
				}
				else
				{
					DeferCreation(request);
				}
			}

			// Creations go before updates so released updates follow their steps; both calls are
			// made even when a list is empty.
			_testMonitor.CreateTestSteps(requestsToPublish);
			_testMonitor.UpdateTestSteps(updatesToPublish);
		}

		public void UpdateTestSteps(List<StepUpdateRequest> requests)
		{
			var updatesToPublish = new List<StepUpdateRequest>();

			foreach (StepUpdateRequest request in requests)
			{
				// Updates for steps that are not held pass through, including steps this class has
				// never seen.
				if (_deferredSteps.Contains(request.StepId))
				{
					DeferUpdate(request);
				}
				else
				{
					updatesToPublish.Add(request);
				}
			}

			_testMonitor.UpdateTestSteps(updatesToPublish);
		}

		public void LogError(string errorMessage)
		{
			_testMonitor.LogError(errorMessage);
		}

		private void DeferCreation(StepCreateRequest request)
		{
			if (!_deferredCreationPool.ContainsKey(request.ParentId))
			{
				_deferredCreationPool[request.ParentId] = new List<StepCreateRequest>();
			}

			_deferredCreationPool[request.ParentId].Add(request);
			_deferredSteps.Add(request.StepId);
		}

		private void DeferUpdate(StepUpdateRequest request)
		{
			if (!_deferredSteps.Contains(request.StepId))
			{
				// UpdateTestSteps checks _deferredSteps before calling, so this throw only guards
				// other callers.
				throw new ArgumentException("Cannot defer update of step " + request.StepId +
											" without deferring its creation.");
			}

			if (!_deferredUpdatePool.ContainsKey(request.StepId))
			{
				_deferredUpdatePool[request.StepId] = new List<StepUpdateRequest>();
			}

			_deferredUpdatePool[request.StepId].Add(request);
		}

		private void ResolveOperations(StepCreateRequest resolvingRequest,
			out List<StepCreateRequest> resolvedCreations,
			out List<StepUpdateRequest> resolvedUpdates)
		{
			resolvedCreations = new List<StepCreateRequest>();
			resolvedUpdates = new List<StepUpdateRequest>();

			// Nothing waits on this step, which ends the recursion.
			if (!_deferredCreationPool.TryGetValue(resolvingRequest.StepId, out List<StepCreateRequest> resolvedRequests))
			{
				return;
			}

			foreach (StepCreateRequest request in resolvedRequests)
			{
				resolvedCreations.Add(request);
				_createdSteps.Add(request.StepId);
				// A released child counts as created at once, so the recursive call below can
				// release its own waiting children in this same pass.
				_deferredSteps.Remove(request.StepId);

				if (_deferredUpdatePool.TryGetValue(request.StepId, out List<StepUpdateRequest> resolvedUpdateRequests))
				{
					resolvedUpdates.AddRange(resolvedUpdateRequests);
					_deferredUpdatePool.Remove(request.StepId);
				}

				ResolveOperations(request, out List<StepCreateRequest> subResolvedCreations, out List<StepUpdateRequest> subResolvedUpdates);

				resolvedCreations.AddRange(subResolvedCreations);
				resolvedUpdates.AddRange(subResolvedUpdates);
			}

			// Dropping the entry means creating the same parent again releases nothing a second
			// time.
			_deferredCreationPool.Remove(resolvingRequest.StepId);
		}

		public void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId)
		{
			_testMonitor.SendCompletionEmail(resultId, toAddresses, templateName, templateId, addressGroupId);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !_disposed)
			{
				// The wrapper owns the inner monitor and disposes it with itself.
				_testMonitor?.Dispose();
				_disposed = true;
			}
		}
	}
}
