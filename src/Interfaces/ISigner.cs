using System;
using eIDSigner.Models;
using Net.Sf.Pkcs11;

namespace eIDSigner.Interfaces;

/// <summary>
/// Disposing ends use of the card, so no member should be called afterwards.
/// </summary>
public interface ISigner : IDisposable
{
	/// <summary>
	/// Enables or disables caching of belgian identity certificates.
	/// </summary>
	bool AllowCertificateCaching { get; set; }

	/// <summary>
	/// The slot with the active Belgian eID card
	/// </summary>
	Slot? Slot { get; }
	
	/// <summary>
	/// The model containing identity and certificate information for a FBID card
	/// </summary>
	EidCardModel? EidCardModel { get; }

	/// <summary>
	/// Checks the loaded PKCS#11 list of slots to see if there are any tokens present in the reader(s).
	/// If there is a token present, returns that slot, otherwise, returns the
	/// slot for which the EventHandler fired. This method blocks until an event fires or an attempt
	/// to retrieve the slot with the inserted card causes an exception.
	/// </summary>
	void WaitForSlotEvents(SlotEventHandlers handlers);

	/// <summary>
	/// Open a PKCS#11 "Session" with the active FBID card (slot).
	/// A Session needs to be opened before we can use methods such as Sign and Decrypt. 
	/// </summary>
	void OpenSession(Slot slot);

	/// <summary>
	/// Closes an active PKCS#11 "Session",
	/// and forgets the slot to allow the app to detect
	/// card insertion in another card reader.
	/// </summary>
	void CloseSession(bool forgetSlot);

	/// <summary>
	/// Sign a data buffer with the FBID card.
	/// </summary>
	/// <param name="hashAlgorithm">The hash algo, ex. "sha256"</param>
	/// <param name="digest">the hash/digest of the documents to sign</param>
	byte[] Sign(string hashAlgorithm, byte[] digest);

	/// <summary>
	/// Reads a data file from the card such as TOKENINFO, ID or ADDRESS.
	/// </summary>
	byte[] ReadData(string filename);

	/// <summary>
	/// Reads a certificate file from the card such as AUTHENTICATION, CITIZEN CA or ROOT CA.
	/// </summary>
	byte[] ReadCert(string certname);

	/// <summary>
	/// Waits for the card to be detected.
	/// </summary>
	void WaitForEid();
	
	/// <summary>
	/// Retrieves the slots for which a token is present
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1024:Use properties where appropriate", Justification = "Bepaalt zelf of die de laatste keer bij het ophalen er waren.")]
	Slot[] GetSlotsWithToken();

	/// <summary>
	/// Requests an update of the <see cref="SelectEidModel.AllSlotsWithToken"/> property within the specified <see cref="SelectEidModel"/>.
	/// </summary>
	void UpdateSelectEidModel(SelectEidModel model);
}
