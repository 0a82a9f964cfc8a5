/*
 * Runs a card payment or refund through a terminal that talks by files. It writes a command into
 * the terminal's command file and polls the answer file until its last write time changes. It then
 * reads the result and posts it to the server. MakePayment first sets the static request and
 * terminal that every other method reads. It also saves its progress as a step number in
 * application settings, so a later call resumes at the step where the last one stopped. Any
 * exception is reported to the server as a failed payment.
 */
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ixnomex.CloudPrinter.Helpers
{
	public class VerifonePaymentTerminalHelper
	{
		private static ActionRequest _printRequest;
		private static PaymentTerminal _paymentTerminal;

		private const string DateTimeStringFormat = "dd-MM-yyyy HH:mm:ss.fff";

		public static async Task<bool> MakePayment(ActionRequest printRequest)
		{
			try
			{
				_printRequest = printRequest;
				_paymentTerminal = GetPaymentTerminal();

				// Steps are 1 or lower to send, 2 to wait for the answer, 3 to report the result,
				// 4 when the server took the report, and 5 when a failure report was not accepted.
				int answerStep = ApplicationSettings.Default.ObsarenPaymentTerminalCurrentStep;

				if (answerStep <= 1)
				{
					await SendCommandToPaymentTerminal();
					ApplicationSettingsHelper.SetObsarenPaymentTerminalCurrentStepTo(2);
					answerStep = 2;
				}

				if (answerStep == 2)
				{
					await WaitForPaymentTerminalAnswer();
					ApplicationSettingsHelper.SetObsarenPaymentTerminalCurrentStepTo(3);
					answerStep = 3;
				}

				// Step 3 stays until the server has taken the result, so a rerun reports it again.
				if (answerStep == 3 && await UpdateExternalRequest())
				{
					ApplicationSettingsHelper.SetObsarenPaymentTerminalCurrentStepTo(4);
				}

				return true;
			}
			catch (Exception ex)
			{
				// On any exception, the message is posted as a failed result. The step becomes 4
				// or 5 depending on whether the server took it, and true is returned in both
				// cases.
				UpdateExternalRequestResponse response = await RetryUpdateExternalRequest(new UpdateExternalRequestResponse
				{
					Id = _printRequest.ExternalRequestId ?? default,
					IsSuccess = false,
					ResponseMessage = ex.Message,
					EmployeeId = _printRequest.EmployeeId
				});

				if (response.IsSuccess)
				{
					ApplicationSettingsHelper.SetObsarenPaymentTerminalCurrentStepTo(4);
				}
				else
				{
					ApplicationSettingsHelper.SetObsarenPaymentTerminalCurrentStepTo(5);
				}

				return true;
			}
		}

		private static PaymentTerminal GetPaymentTerminal()
		{
			string printerName = _printRequest.PrinterName;

			if (string.IsNullOrWhiteSpace(printerName))
			{
				throw new Exception("PrinterNotSet");
			}

			// Terminals are configured as a JSON list. The first terminal whose name matches
			// exactly is used, and both of its files must already exist.
			var paymentTerminals = JsonConvert.DeserializeObject<List<PaymentTerminal>>(ApplicationSettings.Default.DanplannerPaymentTerminals);

			var paymentTerminal = paymentTerminals.FirstOrDefault(x => x.Name == printerName);

			if (paymentTerminal == null)
			{
				throw new Exception("PrinterName404");
			}

			bool commandFileExists = File.Exists(paymentTerminal.CommandFilePath);
			bool answerFileExists = File.Exists(paymentTerminal.AnswerFilePath);

			if (!commandFileExists)
			{
				throw new Exception("CommandFilePathError");
			}

			if (!answerFileExists)
			{
				throw new Exception("AnswerFilePathError");
			}

			return paymentTerminal;
		}

		private static async Task SendCommandToPaymentTerminal()
		{
			string commandFromAmount = GetCommandFromAmount();
			string currentCommandFileText = ReadCommandFileText();

			// The answer file's timestamp is saved before the command is written.
			// WaitForPaymentTerminalAnswer uses it as the baseline that a new answer must differ
			// from.
			ApplicationSettingsHelper.SaveAnswerFileLastWriteTimeInSettings(GetAnswerFileLastWriteTime());

			// If the file already holds this exact command, as on a rerun, it is not rewritten.
			if (IsMatching(commandFromAmount, currentCommandFileText))
			{
				return;
			}

			WriteCommandFile(commandFromAmount);

			await Task.Delay(100);

			ApplicationSettingsHelper.SaveCommandFileLastWriteTimeInSettings(GetCommandFileLastWriteTime());
		}

		private static async Task WaitForPaymentTerminalAnswer()
		{
			string commandFromAmount = GetCommandFromAmount();
			string currentCommandFileText = ReadCommandFileText();

			// If the command file no longer holds this request's command, there is no wait, and
			// MakePayment still moves on to step 3.
			if (!IsMatching(commandFromAmount, currentCommandFileText))
			{
				return;
			}
			// Timestamps are compared as strings in the millisecond format, so any change of at
			// least one millisecond counts as an answer.
			string initialAnswer = ApplicationSettings.Default.ObsarenPaymentTerminalAnswerFileLastWriteTime;
			string currentAnswer = GetAnswerFileLastWriteTime().ToString(DateTimeStringFormat);

			// 250ms delay, 2min wait = 480
			int delay = 250;
			// The counter starts at 480 and falls once per unchanged 250 ms poll. It throws on the
			// 481st unchanged poll, after about two minutes.
			int retries = 120000 / delay;

			while (IsMatching(currentAnswer, initialAnswer))
			{
				await Task.Delay(delay);
				currentAnswer = GetAnswerFileLastWriteTime().ToString(DateTimeStringFormat);

				if (IsMatching(currentAnswer, initialAnswer))
				{
					if (--retries < 0)
					{
						throw new Exception("TimeLimitExceeded");
					}
				}
			}

			await Task.Delay(100);
		}

		private static async Task<bool> UpdateExternalRequest()
		{
			List<string> answerLines = ReadAnswerFileLines();

			// The answer file's first line decides success and is sent as the message. An empty
			// file throws, and the exception goes to the catch path in MakePayment.
			var response = await RetryUpdateExternalRequest(new UpdateExternalRequestResponse
			{
				Id = _printRequest.ExternalRequestId ?? default,
				IsSuccess = IsPaymentStatusSuccess(answerLines),
				ResponseMessage = answerLines.FirstOrDefault(),
				Amount = _printRequest.Amount,
				EmployeeId = _printRequest.EmployeeId
			});

			return response.IsSuccess;
		}

		/// <summary>
		/// With the default of 20, a failing post is tried 21 times, 3 seconds apart. After that
		/// the last failed response is returned rather than thrown.
		/// </summary>
		private static async Task<UpdateExternalRequestResponse> RetryUpdateExternalRequest(UpdateExternalRequestResponse request, int retries = 20)
		{
			int delay = 3000;

			while (true)
			{
				var response = await Shared.Helpers.HttpClientHelper.PostUpdateExternalRequest(request);
				if (!response.IsSuccess)
				{
					if (--retries >= 0)
					{
						await Task.Delay(delay);

						continue;
					}
				}

				return response;
			}
		}

		/// <summary>
		/// Only a first line whose first two ';' fields are both "0" counts as success. For
		/// example, "0;0;OK" succeeds and "0;5" fails. Fewer than two fields throws.
		/// </summary>
		private static bool IsPaymentStatusSuccess(List<string> answerLines)
		{
			if (!answerLines.Any())
			{
				throw new Exception("AnswerFileEmpty");
			}

			string firstLine = answerLines[0];

			string[] firstLineWords = firstLine.Split(';');

			if (firstLineWords.Length < 2)
			{
				throw new Exception("AnswerFileEmpty2");
			}

			if (firstLineWords[0] == "0" && firstLineWords[1] == "0")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// For example, an amount of -12.50 with request id 77 gives "-type Refund -amount 1250
		/// -refnr 77". A null request id throws.
		/// </summary>
		private static string GetCommandFromAmount()
		{
			decimal amount = _printRequest.Amount;

			string stringWithoutDotsOrCommas = RemoveDecimals(amount);

			int externalRequestId = _printRequest.ExternalRequestId ?? throw new Exception("ExternalRequestIdWasNull");

			string type = amount < 0 ? "Refund" : "Card";

			return $"-type {type} -amount {stringWithoutDotsOrCommas} -refnr {externalRequestId}";
		}

		/// <summary>
		/// N2 in the invariant culture: 1234.5 becomes "1,234.50" and then "123450", whatever the
		/// current culture groups thousands with.
		/// </summary>
		private static string RemoveDecimals(decimal amount)
		{
			string amountString = amount.ToString("N2", CultureInfo.InvariantCulture);
			if (amountString.Contains(","))
			{
				amountString = amountString.Replace(",", "");
			}

			if (amountString.Contains("."))
			{
				amountString = amountString.Replace(".", "");
			}

			// The minus sign is removed because the sign is already carried by the Refund type.
			if (amountString.Contains("-"))
			{
				amountString = amountString.Replace("-", "");
			}

			return amountString;
		}

		private static DateTime GetAnswerFileLastWriteTime()
		{
			return File.GetLastWriteTimeUtc(_paymentTerminal.AnswerFilePath);
		}

		private static DateTime GetCommandFileLastWriteTime()
		{
			return File.GetLastWriteTimeUtc(_paymentTerminal.CommandFilePath);
		}

		private static List<string> ReadAnswerFileLines()
		{
			return File.ReadAllLines(_paymentTerminal.AnswerFilePath).ToList();
		}

		private static string ReadCommandFileText()
		{
			return File.ReadAllText(_paymentTerminal.CommandFilePath);
		}

		private static void WriteCommandFile(string command)
		{
			File.WriteAllText(_paymentTerminal.CommandFilePath, command);
		}

		private static bool IsMatching(string a, string b)
		{
			// The comparison is ordinal and exact, and two null strings count as matching.
			return string.CompareOrdinal(a, b) == 0;
		}
	}
}
