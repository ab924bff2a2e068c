using System;
using eIDSigner.Shared.Enums;
using Net.Sf.Pkcs11;

namespace eIDSigner.Interfaces;

/// <summary>
/// Operations drive the user interface through this interface. Several members block until the user
/// answers, so calls must not be made in a way that stalls the thread that has to show the dialog.
/// </summary>
public interface IView
{
	/// <summary>
	/// Signature matches a WPF RoutedEventHandler, so it can be attached straight to a Loaded
	/// event.
	/// </summary>
	void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs);

	/// <summary>
	/// Pairs with OnLoaded, so anything started there should be stopped here.
	/// </summary>
	void OnUnloaded(object sender, System.Windows.RoutedEventArgs routedEventArgs);

	/// <summary>Sets the document title.</summary>
	/// <param name="documentTitle">The document title.</param>
	void SetDocumentTitle(string documentTitle);

	/// <summary>Add a line to the detail box</summary>
	/// <param name="detailMessage">line to append to the detail box</param>
	/// <param name="log">Optioneel (standaardwaarde is true) in de log schrijven</param>
	void AddDetailMessage(string detailMessage, bool log = true);

	/// <summary>
	/// The status value sets the kind of state shown. The message is the text displayed with it.
	/// </summary>
	void SetStatusMessage(Status status, string message);

	/// <summary>
	/// Use this when the total amount of work is not yet known. Call ResetProgress once a count is
	/// available.
	/// </summary>
	void SetProgressIndeterminate();

	/// <summary>
	/// Sets the upper bound. Each IncreaseProgress call advances by one step, so calls should not
	/// exceed max.
	/// </summary>
	void ResetProgress(int max);

	/// <summary>
	/// Advances progress by one unit toward the max set in ResetProgress.
	/// </summary>
	void IncreaseProgress();

	/// <summary>
	/// Ask privacy question
	/// </summary>
	/// <returns>true if user allows</returns>
	/// <param name="includeIdentity">true if identity is about to be read</param>
	/// <param name="includePhoto">true if identity photo is about to be read</param>
	/// <param name="identityUsageData">data about the current usage of assigned identity from service</param>
	bool PrivacyQuestion(bool includeIdentity, bool includePhoto, string identityUsageData);

	/// <summary>
	/// Wait until the specified timeout or Terminate has been called. 
	/// </summary>
	void WaitForLock(TimeSpan timeout, WaitReason reason);
    
	/// <summary>
	/// Returns false when the user declines, and in that case the signature must not be produced.
	/// The digest algorithm and mechanism are passed so the user sees what will be used.
	/// </summary>
	bool ConfirmSigning(string description, string digestAlgo, string mechanism);

	/// <summary>
	/// Provides a dialog for selecting the slot that contains the eID card.
	/// </summary>
	Slot SelectEid(ISigner signer);
	
	/// <summary>
	/// Ends the view. Callers should not rely on any other member after this call.
	/// </summary>
	void Exit();

	/// <summary>
	/// Asks once before several documents are signed, so signing does not need a confirmation per
	/// document.
	/// </summary>
	bool ConfirmMultiSign();

	/// <summary>
	/// Set this before calling IncreaseNumberOfDocumentsProcessed so the processed count has a
	/// total to be measured against.
	/// </summary>
	void SetTotalNumberOfDocuments(int count);

	/// <summary>
	/// Adds one to the processed count set up by SetTotalNumberOfDocuments.
	/// </summary>
	void IncreaseNumberOfDocumentsProcessed();

	/// <summary>
	/// The level is a free string with a default of "Warning", so callers must pass a value the
	/// view recognises.
	/// </summary>
	void ShowMessage(string message, string level = "Warning");
}
