/*
 * Drains the validation queue in a coroutine: each pass takes the lowest-named entry, rebuilds its
 * receipt, asks the validator for a server verdict and reports success or failure through the
 * callbacks, with one second between passes, until the queue is empty. start does nothing but warn
 * while a run is active. setCallbacks must be called before start, because the callbacks are
 * invoked without null checks.
 */
using System;
using System.Collections;
using Engine;
using LitJson;
using Purchases.Validators;
using UnityEngine;
using Zenject;

namespace Purchases.Validators {
	public class ValidationQueueProcessor : IValidationQueueProcessor {
		private readonly IValidationQueue _validationQueue;
		private readonly IPurchaseValidator _purchaseValidator;
		private readonly ICoroutineHost _coroutineHost;
		private readonly ILog _log;
		private readonly SandboxDetector _sandboxDetector;

		private Action<string, string, bool> _onSuccess;
		private Action<string, string> _onFail;

		private bool _isStarted = false;

		public ValidationQueueProcessor(IValidationQueue validationQueue, IPurchaseValidator purchaseValidator, ICoroutineHost coroutineHost, ILog log,
		                                SandboxDetector sandboxDetector) {
			_validationQueue = validationQueue;
			_purchaseValidator = purchaseValidator;
			_coroutineHost = coroutineHost;
			_log = log;
			_sandboxDetector = sandboxDetector;
		}

		public void start() {
			if (_isStarted == false) {
				_log.log("QueueProcessor: started");
				_isStarted = true;
				_coroutineHost.StartCoroutine(update());
			} else {
				_log.logWarning("QueueProcessor: already started");
			}
		}

		public void setCallbacks(Action<string, string, bool> success, Action<string, string> fail)
		{
			_onSuccess = success;
			_onFail = fail;
		}

		private IEnumerator update() {
			WaitForSeconds waiter = new WaitForSeconds(1.0f);
			while (true) {
				string firstCommand = _validationQueue.getFirstCommand();

				if (!string.IsNullOrEmpty(firstCommand)) {
					// Yielding the nested enumerator makes the loop wait until that command has
					// finished, so entries are handled one at a time.
					yield return executeCommand(firstCommand);
				}
				else
				{
					break;
				}
				yield return waiter;
			}
			// Cleared on exit so a later start, such as the one in ProcessPurchase, can launch a
			// new run.
			_isStarted = false;
			_log.log("QueueProcessor: finished");
			yield break;
		}

		private IEnumerator executeCommand(String commandToSend) {
			PurchaseReceipt receipt;
			string productId;

			try {
				string content = _validationQueue.getCommandContent(commandToSend);
                receipt = externalLib.Json.ToObject<PurchaseReceipt>(content);
				if (receipt.ParsedPayload == null)
				{
					_log.logWarning("QueueProcessor: ParsedPayload lost and will be reparsed");
					// Rebuilds the parsed payload when the JSON round trip left it null, since the
					// product id is read from it next.
					receipt.reparseLostPayload();
				}

				productId = receipt.ParsedPayload.ParsedJson.productId;
			} catch (Exception e) {
				_log.logException(e);
				yield break;
			}

			PurchaseValidationResult result = null;
			_purchaseValidator.ValidatePurchaseOnServer(receipt, res => { result = res; });

			// Polls once per frame until the validator's callback has set the result.
			while (result == null) {
				yield return null;
			}

			// The file is removed only after SUCCESS or FAILED with a callback that did not throw;
			// ERROR and CLOSED leave it in place, so the next pass one second later handles it
			// again.
			switch (result.type) {
				case PurchaseValidationResult.SUCCESS:

					try {
						bool isSandbox = _sandboxDetector.isSnadbox(receipt.Payload);
						_onSuccess(productId, receipt.TransactionID, isSandbox);
					} catch (Exception ex) {
						_log.logException(ex);
						yield break;
					}


					_validationQueue.removeElement(commandToSend);
					// A second request for the same receipt is sent with an empty handler, so its
					// result has no effect here.
					_purchaseValidator.ValidatePurchaseOnServer(receipt, (res) => { });
					break;
				case PurchaseValidationResult.FAILED:
					try {
						_onFail(productId, "invalid payment");
					} catch (Exception ex) {
						_log.logException(ex);
						yield break;
					}
				
					_validationQueue.removeElement(commandToSend);
					break;
				case PurchaseValidationResult.ERROR:
					_log.logError(result.error);
					break;
			}
		}
	}
}
