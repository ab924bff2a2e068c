/*
 * Holds two PEM-encoded certificates as compile-time string constants, with no code around them.
 * Each value is one raw string literal holding a complete certificate block between its BEGIN and
 * END marker lines.
 */
namespace eIDSigner.IO.AllowList;

/// <summary>
/// These are const fields, not static readonly, so the compiler copies their values into every
/// assembly that reads them. A replaced certificate only takes effect in those assemblies after
/// they are rebuilt too.
/// </summary>
public static class EGovFlow
{
    /// <summary>
    /// The raw string literal removes the closing quotes' indentation from every line, so each PEM
    /// line starts at column zero. The blank first and last content lines make the value start with
    /// a line break and end with one after the END marker. Line breaks come from the source file
    /// itself, so a change in the file's line-ending style changes the exact string. Any content
    /// line indented less than the closing quotes fails to compile.
    /// </summary>
    public const string EGovFlow2027 = """

                                       -----BEGIN CERTIFICATE-----
                                       MIIGljCCBX6gAwIBAgIMdE5ON9yaq0AONjWBMA0GCSqGSIb3DQEBCwUAMFAxCzAJ
                                       BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSYwJAYDVQQDEx1H
                                       bG9iYWxTaWduIFJTQSBPViBTU0wgQ0EgMjAxODAeFw0yNjAxMjkxNjU1MDBaFw0y
                                       NzAzMDIxNjU0NTlaMGsxCzAJBgNVBAYTAkJFMRgwFgYDVQQIEw9XZXN0LVZsYWFu
                                       ZGVyZW4xDzANBgNVBAcTBkJydWdnZTEZMBcGA1UEChMQVmFuZGVuIEJyb2VsZSBO
                                       VjEWMBQGA1UEAwwNKi5lZ292Zmxvdy5iZTCCASIwDQYJKoZIhvcNAQEBBQADggEP
                                       ADCCAQoCggEBANI0hqKaWZPzKu/zPVOQZHV/ys3u9zG+kGQfaN4FZv0VUgEENl03
                                       9UOfmrfhkddSVmQgoaYxO1Q+PLObrA1/awfmjherpfCxIAJt0ntwkAa/6crvUsOr
                                       qZ8nY5YuHpkFiSIk7dy8EHYNLstVC6HmvwOCsvBLaUZzNYehG1toTXZlZfWUUXqt
                                       uAjYeNk6NX0J53KeAhQifXhSyjTTvxoMuB1Nb+8/qF+6RXOkoKtAdqLNw0wmox8f
                                       fjHPu9/4JA++xdGo2N5CWR8Wux0Bq8dscUwCSgFmdtO3lEJ7qzJqxjf8FEt5xjXN
                                       NFmd//6Ew57XqGSS1juHqUAj4lpKmJAz0ZUCAwEAAaOCA1MwggNPMA4GA1UdDwEB
                                       /wQEAwIFoDAMBgNVHRMBAf8EAjAAMIGOBggrBgEFBQcBAQSBgTB/MEQGCCsGAQUF
                                       BzAChjhodHRwOi8vc2VjdXJlLmdsb2JhbHNpZ24uY29tL2NhY2VydC9nc3JzYW92
                                       c3NsY2EyMDE4LmNydDA3BggrBgEFBQcwAYYraHR0cDovL29jc3AuZ2xvYmFsc2ln
                                       bi5jb20vZ3Nyc2FvdnNzbGNhMjAxODBWBgNVHSAETzBNMEEGCSsGAQQBoDIBFDA0
                                       MDIGCCsGAQUFBwIBFiZodHRwczovL3d3dy5nbG9iYWxzaWduLmNvbS9yZXBvc2l0
                                       b3J5LzAIBgZngQwBAgIwPwYDVR0fBDgwNjA0oDKgMIYuaHR0cDovL2NybC5nbG9i
                                       YWxzaWduLmNvbS9nc3JzYW92c3NsY2EyMDE4LmNybDAlBgNVHREEHjAcgg0qLmVn
                                       b3ZmbG93LmJlggtlZ292Zmxvdy5iZTAdBgNVHSUEFjAUBggrBgEFBQcDAQYIKwYB
                                       BQUHAwIwHwYDVR0jBBgwFoAU+O9/8s14Z6jeb48kjYjxhwMCs+swHQYDVR0OBBYE
                                       FMzrMvquB7tYCHiQaSeR/HmahJ/ZMIIBfQYKKwYBBAHWeQIEAgSCAW0EggFpAWcA
                                       dQAcn2gs6frwRWlQ+BuWiofd2zIQ2EzmyLLjglJKxM9ZnwAAAZwKrhU6AAAEAwBG
                                       MEQCICCWphuYj9DtY7egdOV947wef4GhsS1KwdC2bQ/Ak6TOAiA5v23n3Ru6bjxV
                                       iUROKYIX7YOpr62spiMswenAlD2P4QB2AExj3JjlnB2riPYeij3ero+rRKM3e1+b
                                       lMP7oZz8wb4mAAABnAquElUAAAQDAEcwRQIhAOG8HV7XkbQsvF4febwXQ/1vpfR3
                                       nj4VFdtZpiTduWyxAiB3tur2YHxLKGYO6Src4qgm6yDQP0W0njaxAjva32JgawB2
                                       AGBMmq96f3dfAdQG/JINyJnrCxx9+MlSG/r6F3c7l4vJAAABnAquFhoAAAQDAEcw
                                       RQIhANDvJZ0uxuqncG+i/v47jwSfZDk5weNQLwzoah8ucG5SAiAYJHBll2b6E0lO
                                       rOJq4umF9MN24paX/kJpr6J7ylmceTANBgkqhkiG9w0BAQsFAAOCAQEAUrhitiA+
                                       yla0GmIzZBYmwH/aLnh+piz2EBST8MK63F2epe13I+XiBOyD2YHmJhNq/j6QEdIU
                                       Alr1XNRdJX7h8B7v9CpVUdCkSg012jiWxMIw94ITQviPK3ReHpzs/QzqD7xkFW3o
                                       l+2ihCKABV/VsiiZK0Pfusub9IFaaN4xY2kUgLwBRhP8ILJkD9zJ73pF95LGL/xq
                                       ajfG3IfT2XbwS1rek2olgxPCU+JBu3D9NX77l9m4f9ml9WKXaGWSGgJK0z2/WSHx
                                       GhICt+1dI7Qi16DNke0+/ooB1jF7Z/TbcaeYWKjzqwS78TzmycZkE0NtRR3CM3NU
                                       H1hImYuFDtcgaw==
                                       -----END CERTIFICATE-----

                                       """;
    
    
    /// <summary>
    /// The indentation here is shallower than in the constant above, but stripping follows the
    /// closing quotes in each literal, so both values come out with the same layout. When swapping
    /// in a new certificate, paste the whole block with both marker lines, keep the base64 body
    /// lines unbroken, and align every line with the closing quotes.
    /// </summary>
    public const string EGovFlow2026 = """

                                  -----BEGIN CERTIFICATE-----
                                  MIIGljCCBX6gAwIBAgIMSaTOo5+v6kN7+xOMMA0GCSqGSIb3DQEBCwUAMFAxCzAJ
                                  BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSYwJAYDVQQDEx1H
                                  bG9iYWxTaWduIFJTQSBPViBTU0wgQ0EgMjAxODAeFw0yNTAxMjExMzAzMjlaFw0y
                                  NjAyMjIxMzAzMjhaMGsxCzAJBgNVBAYTAkJFMRgwFgYDVQQIEw9XZXN0LVZsYWFu
                                  ZGVyZW4xDzANBgNVBAcTBkJydWdnZTEZMBcGA1UEChMQVmFuZGVuIEJyb2VsZSBO
                                  VjEWMBQGA1UEAwwNKi5lZ292Zmxvdy5iZTCCASIwDQYJKoZIhvcNAQEBBQADggEP
                                  ADCCAQoCggEBALZEzxIGu6yYzp8mEjWP/Vs/fhOwAPJ/hMTFmZ6yxty6uADI1OBz
                                  /r90BlUAp96r4ruLp693dl3xu32nlKTrTzmgWObsrKhUDk/tjM1HiO1nzTdNNfKq
                                  BtD20Qj9/z/asY9OjvopgbAfH4guZ2/Ac3XhpZ7l/wUhxLYADQRGLsQmK22/JDMb
                                  oI3pofbJnV62lVo++vODZOdVtseNpRf1mUlVcdu2SwV4i8iMnrqWINqwxBe3HHty
                                  fKoIGl4EaqCLWuGNvD023JhExtWq8vl2qPONFq9ZIAnOaRL5W78/4HUzaqZE6rDL
                                  X+VQp6Nv4kBoCqqd8Jhck90Mv+D/o7DRl68CAwEAAaOCA1MwggNPMA4GA1UdDwEB
                                  /wQEAwIFoDAMBgNVHRMBAf8EAjAAMIGOBggrBgEFBQcBAQSBgTB/MEQGCCsGAQUF
                                  BzAChjhodHRwOi8vc2VjdXJlLmdsb2JhbHNpZ24uY29tL2NhY2VydC9nc3JzYW92
                                  c3NsY2EyMDE4LmNydDA3BggrBgEFBQcwAYYraHR0cDovL29jc3AuZ2xvYmFsc2ln
                                  bi5jb20vZ3Nyc2FvdnNzbGNhMjAxODBWBgNVHSAETzBNMEEGCSsGAQQBoDIBFDA0
                                  MDIGCCsGAQUFBwIBFiZodHRwczovL3d3dy5nbG9iYWxzaWduLmNvbS9yZXBvc2l0
                                  b3J5LzAIBgZngQwBAgIwPwYDVR0fBDgwNjA0oDKgMIYuaHR0cDovL2NybC5nbG9i
                                  YWxzaWduLmNvbS9nc3JzYW92c3NsY2EyMDE4LmNybDAlBgNVHREEHjAcgg0qLmVn
                                  b3ZmbG93LmJlggtlZ292Zmxvdy5iZTAdBgNVHSUEFjAUBggrBgEFBQcDAQYIKwYB
                                  BQUHAwIwHwYDVR0jBBgwFoAU+O9/8s14Z6jeb48kjYjxhwMCs+swHQYDVR0OBBYE
                                  FNZ8f44HCVKzf93ZLy28QUrXwSWkMIIBfQYKKwYBBAHWeQIEAgSCAW0EggFpAWcA
                                  dgBkEcRspBLsp4kcogIuALyrTygH1B41J6vq/tUDyX3N8AAAAZSI9gX2AAAEAwBH
                                  MEUCIQCElvWWYZ4Ghh7TkzfbSSZ4Cc/pp/jNJG34IFD2n9GBJgIgdqE8rwurmwnB
                                  7iuKE6fNNyZoPT/dpAVRuUPjR0+GwgMAdQAOV5S8866pPjMbLJkHs/eQ35vCPXEy
                                  Jd0hqSWsYcVOIQAAAZSI9gdJAAAEAwBGMEQCIFUngCWODaxfavM3od6ohrnufDs5
                                  0M35uhvTWwc0C8cfAiASxCU8R62qmURAtk48TKKCVh1/83SCTN4LvLeYCNb1vwB2
                                  AEmcm2neHXzs/DbezYdkprhbrwqHgBnRVVL76esp3fjDAAABlIj2BisAAAQDAEcw
                                  RQIhAKOYiXOMwKlhZ9GEZrd9Y/f6qUMNQliS6pIXsTdVmY04AiAhVBUyMYt/ION8
                                  VvIau7JpIJqMClmsSFLw0lJbL0609TANBgkqhkiG9w0BAQsFAAOCAQEAQdgdJdCZ
                                  hqFaHh2IbQBPkrWNEjFeDiUxlD/hTK5jLY4suYnPs7MUOA2dwunn//QYHBOtVlNi
                                  BXwoigVihpK3ZJ5U3g9bRmGKQ/HmgAf2Lu/ryEFpbhqge2JzdFddpaknyBxbJ7J6
                                  xWLpPuw8egaRfDRHi7n1FCI1fpgMT9ckEAkXuhDUzr0xmrAVaZKboMFyofU6Sus+
                                  NEvVbAhTR+JlSLCnuhjZNfkL0LOEFdYndI3WWErZIMH7CA8xzC1+0Uecxia1yVyE
                                  MUC/T98FnmW+rdrgeYnEUgnsRDNByfVYFyEtAIdP4jDpk4QxoVmGrRSGxjTQHajg
                                  R8+5RQiiGbjd6w==
                                  -----END CERTIFICATE-----

                                  """;
}
