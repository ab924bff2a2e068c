/*
 * Holds the signature certificate, identity data and photo read from one PKCS#11 slot and tells
 * bound views when they change. Each of the three setters raises PropertyChanged for itself and
 * for the display values derived from it, so Name and Validity are re-read when the certificate or
 * identity is replaced.
 */
using eIDSigner.Shared.Data;
using Net.Sf.Pkcs11;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
 
namespace eIDSigner.Models;

public class EidModel: INotifyPropertyChanged
{
    /// <summary>
    /// Initialized with null! only to silence nullable checks, so it must be assigned before
    /// anything reads it.
    /// </summary>
    public Slot Slot { get; set; } = null!;

    private X509Certificate2? _signatureCertificate;
    public X509Certificate2? SignatureCertificate
    {
        get => _signatureCertificate;
        set
        {
            _signatureCertificate = value;
            OnPropertyChanged(nameof(SignatureCertificate));
        }
    }

    private Identity? _identity;
    public Identity? Identity
    {
        get => _identity;
        set
        {
            _identity = value;
            OnPropertyChanged(nameof(Identity));
        }
    }

    private string? _photo;
    public string? Photo
    {
        get => _photo;
        set
        {
            _photo = value;
            OnPropertyChanged(nameof(Photo));
        }
    }

    public string ReaderName { get; set; }

    /// <summary>
    /// Takes the simple name from the certificate subject, removes "(Signature)" and trims the
    /// leftover spaces. Placeholder text is shown until a certificate is set.
    /// </summary>
    public string Name => 
        SignatureCertificate == null ? "Aan het lezen..." : SignatureCertificate.GetNameInfo(X509NameType.SimpleName, false).Replace("(Signature)", "").Trim();

    /// <summary>
    /// Formats the expiry date with the current culture's short date pattern, and stays empty while
    /// no certificate is set.
    /// </summary>
    public string Validity => 
        SignatureCertificate == null ? "" : $"Geldig tot {this.SignatureCertificate?.NotAfter:d}";

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="propertyName">The name of the property that changed.</param>
    private void OnPropertyChanged(string? propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // The dependent names match no case here, so the recursion stops after one level.
        switch (propertyName)
        {
            case nameof(Identity):
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Validity));
                break;
            case nameof(Photo):
                OnPropertyChanged("PhotoImage");
                break;
            case nameof(SignatureCertificate):
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Validity));
                break;
        }
    }
}
