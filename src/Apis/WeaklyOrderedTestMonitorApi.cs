using System;
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages.Enums;

namespace NationalInstruments.Skyline.TestMonitorClient.Apis
{
	/// <summary>
	/// This class is a wrapper around an instance of ITestMonitor, allowing steps to be created in a weakly ordered fashion rather than in a strict
	/// parent/child fashion.
	/// </summary>
	internal class WeaklyOrderedTestMonitorApi : ITestMonitor
	{
		#region Private Fields

		/// <summary>
		/// Every call is forwarded here; this wrapper only reorders step creations and updates.
		/// </summary>
		private readonly ITestMonitor _testMonitor;
		private bool _disposed;

		/// <summary>
		/// Steps this wrapper has already passed on for creation; a child is sent only when its
		/// parent id is in this set.
		/// </summary>
		private readonly HashSet<string> _createdSteps = new HashSet<string>();
		/// <summary>
		/// Creations waiting on a parent, keyed by the parent's step id.
		/// </summary>
		private readonly Dictionary<string, List<StepCreateRequest>> _deferredCreationPool = new Dictionary<string, List<StepCreateRequest>>();
		/// <summary>
		/// Steps whose creation is held back; updates to these steps are held too.
		/// </summary>
		private readonly HashSet<string> _deferredSteps = new HashSet<string>();
		/// <summary>
		/// Updates waiting on their step's creation, keyed by step id, kept in arrival order.
		/// </summary>
		private readonly Dictionary<string, List<StepUpdateRequest>> _deferredUpdatePool = new Dictionary<string, List<StepUpdateRequest>>();

		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="WeaklyOrderedTestMonitorApi" /> class.
		/// </summary>
		/// <param name="testMonitor">The TestMonitor instance that this instance is wrapping.</param>
		/// <exception cref="ArgumentNullException">Raised if the provided monitor is null.</exception>
		public WeaklyOrderedTestMonitorApi(ITestMonitor testMonitor)
		{
			if (testMonitor == null) throw new ArgumentNullException(nameof(testMonitor));

			_testMonitor = testMonitor;
		}

		#endregion Public Constructors

		#region Public Methods

		public Error CreateTestResult(ResultCreateRequest request, out ResultResponse result)
		{
			return _testMonitor.CreateTestResult(request, out result);
		}

		public void UpdateTestResult(ResultUpdateRequest request)
		{
			_testMonitor.UpdateTestResult(request);
		}

		public void CreateTestSteps(List<StepCreateRequest> requests)
		{
			var newCreations = new List<StepCreateRequest>();
			var newUpdates = new List<StepUpdateRequest>();

			foreach (var request in requests)
			{
				// A step with no parent id, or whose parent was already sent, goes out now;
				// otherwise it waits for the parent.
				if (!string.IsNullOrEmpty(request.ParentId) && !_createdSteps.Contains(request.ParentId)) DeferCreation(request);
				else
				{
					newCreations.Add(request);
					// Marked created before resolving, so later requests in this same batch that
					// name it as parent are sent straight away.
					_createdSteps.Add(request.StepId);

					// Sending this step releases any children that were waiting on it, and then
					// their children.
					ResolveOperations(request, out var resolvedCreations, out var resolvedUpdates);
					newCreations.AddRange(resolvedCreations);
					newUpdates.AddRange(resolvedUpdates);
				}
			}

			// Creations go out before updates so each released update follows the creation of its
			// step. Both calls are made even when the lists are empty.
			_testMonitor.CreateTestSteps(newCreations);

			_testMonitor.UpdateTestSteps(newUpdates);
		}

		public void UpdateTestSteps(List<StepUpdateRequest> requests)
		{
			var liveRequests = new List<StepUpdateRequest>();

			foreach (var request in requests)
			{
				// Updates to a step not yet created are held; updates to unknown steps pass
				// through unchanged.
				if (_deferredSteps.Contains(request.StepId)) DeferUpdate(request);
				else liveRequests.Add(request);
			}

			_testMonitor.UpdateTestSteps(liveRequests);
		}

		public void LogError(string errorMessage)
		{
			_testMonitor.LogError(errorMessage);
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Defers the creation of a step, adding it to the creation pool
		/// </summary>
		/// <param name="request">The request that should be deferred</param>
		private void DeferCreation(StepCreateRequest request)
		{
			if (!_deferredCreationPool.ContainsKey(request.ParentId))
			{
				_deferredCreationPool[request.ParentId] = new List<StepCreateRequest>();
			}

			_deferredCreationPool[request.ParentId].Add(request);
			_deferredSteps.Add(request.StepId);
		}

		/// <summary>
		/// Defers the update of a step, so that it can be sent after the creation of the step it applies to is resolved.
		/// </summary>
		/// <param name="request">The request to defer</param>
		private void DeferUpdate(StepUpdateRequest request)
		{
			// Held updates must belong to a held creation, or they would never be released.
			if (!_deferredSteps.Contains(request.StepId))
				throw new ArgumentException($"Cannot defer update of step {request.StepId} without deferring its creation.");

			if (!_deferredUpdatePool.ContainsKey(request.StepId))
			{
				_deferredUpdatePool[request.StepId] = new List<StepUpdateRequest>();
			}

			_deferredUpdatePool[request.StepId].Add(request);
		}

		/// <summary>
		/// This method works to resolve all the creations and updates that need to be called once <paramref name="resolvingRequest"/> is created.
		/// </summary>
		/// <param name="resolvingRequest">The original request that resolved any pending creations/updates for this request.</param>
		/// <param name="resolvedCreations">The creations that can be completed following the resolution of this request.</param>
		/// <param name="resolvedUpdates">The updates that can be completed following the resolution of this request.</param>
		private void ResolveOperations(StepCreateRequest resolvingRequest, out List<StepCreateRequest> resolvedCreations, out List<StepUpdateRequest> resolvedUpdates)
		{
			resolvedCreations = new List<StepCreateRequest>();
			resolvedUpdates = new List<StepUpdateRequest>();

			// Only steps that are waiting on this step are released.
			if (!_deferredCreationPool.TryGetValue(resolvingRequest.StepId, out var requests)) return; // No creations were blocked by this step.

			foreach (var request in requests)
			{
				// All of these operations are considered resolved.
				resolvedCreations.Add(request);
				_createdSteps.Add(request.StepId);
				// Removing the step from the held set lets later updates to it go out directly.
				_deferredSteps.Remove(request.StepId);

				if (_deferredUpdatePool.TryGetValue(request.StepId, out var updates))
				{
					resolvedUpdates.AddRange(updates);
					_deferredUpdatePool.Remove(request.StepId);
				}

				// Now check this creation to see if it can resolve any waiting operations.
				ResolveOperations(request, out var newCreations, out var newUpdates);
				resolvedCreations.AddRange(newCreations);
				resolvedUpdates.AddRange(newUpdates);
			}

			// After all applicable creations/updates have been resolved, we're done.
			_deferredCreationPool.Remove(resolvingRequest.StepId);
		}

		#endregion Private Methods

		public void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId)
		{
			_testMonitor.SendCompletionEmail(resultId, toAddresses, templateName, templateId, addressGroupId);
		}

		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing || _disposed) return;

			// Disposing the wrapper also disposes the wrapped monitor it was given.
			_testMonitor?.Dispose();
			_disposed = true;
		}
	}
}
