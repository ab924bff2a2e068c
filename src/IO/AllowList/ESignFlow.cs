/*
 * Stores two PEM-encoded certificates as string constants and contains no methods, conversion or
 * validation. Each constant is a raw string literal holding one complete certificate block between
 * its BEGIN and END marker lines, with the same layout as in EGovFlow.
 */
namespace eIDSigner.IO.AllowList;

/// <summary>
/// Only const members are declared, and the compiler inlines const values at each use site. Editing
/// a certificate here therefore has no effect on a referencing assembly until that assembly is also
/// recompiled.
/// </summary>
public static class ESignFlow
{
    /// <summary>
    /// Inside this raw string literal, the indentation in front of the closing quotes is removed
    /// from each line, leaving the PEM text flush left. The empty line after the opening quotes and
    /// the empty line before the closing quotes make the stored value begin with a line break and
    /// end with one after the END marker. Newlines are taken as they appear in the source file. A
    /// line indented less than the closing quotes is a compile error, and extra spaces inside the
    /// base64 body become part of the string.
    /// </summary>
    public const string ESignFlow2027 = """

                                       -----BEGIN CERTIFICATE-----
                                       MIIGrDCCBZSgAwIBAgIMSicxMg8taRn5FN9OMA0GCSqGSIb3DQEBCwUAMFAxCzAJ
                                       BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSYwJAYDVQQDEx1H
                                       bG9iYWxTaWduIFJTQSBPViBTU0wgQ0EgMjAxODAeFw0yNjAzMDkwOTQ5MjVaFw0y
                                       NzA0MTAwOTQ5MjRaMGwxCzAJBgNVBAYTAkJFMRgwFgYDVQQIEw9XZXN0LVZsYWFu
                                       ZGVyZW4xDzANBgNVBAcTBkJydWdnZTEZMBcGA1UEChMQVmFuZGVuIEJyb2VsZSBO
                                       VjEXMBUGA1UEAwwOKi5lc2lnbmZsb3cuYmUwggEiMA0GCSqGSIb3DQEBAQUAA4IB
                                       DwAwggEKAoIBAQCth6ljE2uu60vCF/cxUZAZnzBPdMpqMlcqTrqqBuHKMlazjqqd
                                       VhlGPP/GKqWb3mPF8fHYRc8fo1wGPdSkqhunNK2EXqEJWNBvjuGAt9nnXLK40efj
                                       0x86TfPeBY8mgqzzCigmV3fYW1F/hfIl78GjapXOOjyQUUQDYW4vFL3nBwWLRHqr
                                       0sDOi/v/1A9D69l3I3eIGm70ksN57Ev7DeQlig+0E4PHu1tqWOrsxdnksAzmyPM0
                                       1LFAdf7bEdgB7ZB9lv4QsIqRG/vDU+xi6GKJAw5IaYj5oTCJV+45xaXnx4HdvLox
                                       rY7HBRIHUDwDOjkh4j0PjkfRkQlLCKPSop0nAgMBAAGjggNoMIIDZDAOBgNVHQ8B
                                       Af8EBAMCBaAwDAYDVR0TAQH/BAIwADCBjgYIKwYBBQUHAQEEgYEwfzBEBggrBgEF
                                       BQcwAoY4aHR0cDovL3NlY3VyZS5nbG9iYWxzaWduLmNvbS9jYWNlcnQvZ3Nyc2Fv
                                       dnNzbGNhMjAxOC5jcnQwNwYIKwYBBQUHMAGGK2h0dHA6Ly9vY3NwLmdsb2JhbHNp
                                       Z24uY29tL2dzcnNhb3Zzc2xjYTIwMTgwVgYDVR0gBE8wTTBBBgkrBgEEAaAyARQw
                                       NDAyBggrBgEFBQcCARYmaHR0cHM6Ly93d3cuZ2xvYmFsc2lnbi5jb20vcmVwb3Np
                                       dG9yeS8wCAYGZ4EMAQICMD8GA1UdHwQ4MDYwNKAyoDCGLmh0dHA6Ly9jcmwuZ2xv
                                       YmFsc2lnbi5jb20vZ3Nyc2FvdnNzbGNhMjAxOC5jcmwwOQYDVR0RBDIwMIIOKi5l
                                       c2lnbmZsb3cuYmWCEHd3dy5lc2lnbmZsb3cuYmWCDGVzaWduZmxvdy5iZTAdBgNV
                                       HSUEFjAUBggrBgEFBQcDAQYIKwYBBQUHAwIwHwYDVR0jBBgwFoAU+O9/8s14Z6je
                                       b48kjYjxhwMCs+swHQYDVR0OBBYEFFVBek75bnBx6I9YAHcEozGwjILKMIIBfgYK
                                       KwYBBAHWeQIEAgSCAW4EggFqAWgAdgAcn2gs6frwRWlQ+BuWiofd2zIQ2EzmyLLj
                                       glJKxM9ZnwAAAZzSAHEeAAAEAwBHMEUCIHkBwD6ZEwnmCDcC4l79KvOi4zZO/F8c
                                       mzc2dSJU+il7AiEA3rrU1EbkeFOOGLSyceqOQIaw1EzeruMBLlvSN8Um+EYAdgBM
                                       Y9yY5Zwdq4j2Hoo93q6Pq0SjN3tfm5TD+6Gc/MG+JgAAAZzSAHDuAAAEAwBHMEUC
                                       IQCUGMoJ3AXirioWGrQEubint3BIc3BcT8rCoKarid349AIgfQQv5jNhe5GyQq1i
                                       hk0UZ6YGhJupoI3sAgU3uljj4Z0AdgBgTJqven93XwHUBvySDciZ6wscffjJUhv6
                                       +hd3O5eLyQAAAZzSAHH+AAAEAwBHMEUCIBDqRgpGNf8l3Zc929Ot3hjFcQCYpLli
                                       Kf+JV6fteqlfAiEA3ieXzhZhHimjL/QCJvzwG0/S6+JlvU5Qt+484VaV0G8wDQYJ
                                       KoZIhvcNAQELBQADggEBAKJ10+dzBxfTIu/i9VtWnid/PG6QsLRA+foxWFyKQxNH
                                       /3J+eB+9+jLg7FYCWwpENLSKG0oKi2J0nejjjJ0qa7B+1KJBlwtZuh7Hg2F9ekJs
                                       LinRO978CWXUphvmBd85rXyiOSCtuY0TON84Dt58X7dh+EzhT32AGebbTYvHRr5C
                                       AE4b8NWv9706fy5OgKImLs7NM2tib8wHrBjSd26H6MLscamF9mdpvApMjP8+PuAx
                                       jg80N4bevZNx9dV4vrgtxQLiP2Re+LPSqEWo7fIACtEita8cbp5Fc6iqF/3le7cD
                                       A/i1/W1vqDk7eZbjQmBOoxS8DEAbx2iudP8V5H7f4dA=
                                       -----END CERTIFICATE-----

                                       """;
    
    /// <summary>
    /// This literal uses a smaller indent than the one above, but its closing quotes set how much
    /// is stripped, so the resulting text has the same shape. A replacement certificate must keep
    /// the BEGIN and END lines, stay aligned with the closing quotes and keep the surrounding blank
    /// lines to give the same leading and trailing line breaks.
    /// </summary>
    public const string ESignFlow2026 = """

                                  -----BEGIN CERTIFICATE-----
                                  MIIGrDCCBZSgAwIBAgIMC+zBGDEXq4DdVe6iMA0GCSqGSIb3DQEBCwUAMFAxCzAJ
                                  BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSYwJAYDVQQDEx1H
                                  bG9iYWxTaWduIFJTQSBPViBTU0wgQ0EgMjAxODAeFw0yNTAyMTQxNTUxMDlaFw0y
                                  NjAzMTgxNTUxMDhaMGwxCzAJBgNVBAYTAkJFMRgwFgYDVQQIEw9XZXN0LVZsYWFu
                                  ZGVyZW4xDzANBgNVBAcTBkJydWdnZTEZMBcGA1UEChMQVmFuZGVuIEJyb2VsZSBO
                                  VjEXMBUGA1UEAwwOKi5lc2lnbmZsb3cuYmUwggEiMA0GCSqGSIb3DQEBAQUAA4IB
                                  DwAwggEKAoIBAQCzDWcBrn+AIO82KBrEiKqOKi+DGdTmGYjNSfM0hCB43QU6EBbU
                                  KCK8ajmsnxyFGPyRUSKjmTU+TXtntmw2iR8suZyOg5IguRAeNI/U2vMYRjcZgMQn
                                  GkRoBiLnBj05kGRkuolG4KgEmXKuQUNglsWZXEPntJXFIogZWQYqv56tPWchBRoy
                                  2rnDK8YIw9Vt66ex+5x3sXXJRSYcb39B1nDuQDR4fre0GLx5iaM7jAPhDRcYdtYq
                                  K7D/fNs38Unflq6j5yqinJNekjYh4DwNKgkKQffmFmamkkdqwM/PCvaHrr36KeOQ
                                  OhBIwyw96nhsFK1yyw7p3xWM9fR6xSZKc5AHAgMBAAGjggNoMIIDZDAOBgNVHQ8B
                                  Af8EBAMCBaAwDAYDVR0TAQH/BAIwADCBjgYIKwYBBQUHAQEEgYEwfzBEBggrBgEF
                                  BQcwAoY4aHR0cDovL3NlY3VyZS5nbG9iYWxzaWduLmNvbS9jYWNlcnQvZ3Nyc2Fv
                                  dnNzbGNhMjAxOC5jcnQwNwYIKwYBBQUHMAGGK2h0dHA6Ly9vY3NwLmdsb2JhbHNp
                                  Z24uY29tL2dzcnNhb3Zzc2xjYTIwMTgwVgYDVR0gBE8wTTBBBgkrBgEEAaAyARQw
                                  NDAyBggrBgEFBQcCARYmaHR0cHM6Ly93d3cuZ2xvYmFsc2lnbi5jb20vcmVwb3Np
                                  dG9yeS8wCAYGZ4EMAQICMD8GA1UdHwQ4MDYwNKAyoDCGLmh0dHA6Ly9jcmwuZ2xv
                                  YmFsc2lnbi5jb20vZ3Nyc2FvdnNzbGNhMjAxOC5jcmwwOQYDVR0RBDIwMIIOKi5l
                                  c2lnbmZsb3cuYmWCEHd3dy5lc2lnbmZsb3cuYmWCDGVzaWduZmxvdy5iZTAdBgNV
                                  HSUEFjAUBggrBgEFBQcDAQYIKwYBBQUHAwIwHwYDVR0jBBgwFoAU+O9/8s14Z6je
                                  b48kjYjxhwMCs+swHQYDVR0OBBYEFGIY96j1XGMGpGwwxlqekHGQg3LgMIIBfgYK
                                  KwYBBAHWeQIEAgSCAW4EggFqAWgAdQBkEcRspBLsp4kcogIuALyrTygH1B41J6vq
                                  /tUDyX3N8AAAAZUFKDIaAAAEAwBGMEQCIGPYBNmVwdDjtIT1Di/0G2jT9VK91qKT
                                  6O2ARxMzYWVTAiANd+hcgzMYxAxiS/vhLLDtS5+oQ5yyM2GB12SyIkkaCwB2AFZs
                                  1aN2voPf40K2dcScIySYp2m6w4LLq0mjh32asy0BAAABlQUoMzgAAAQDAEcwRQIg
                                  cgkI8HSDMPQFIrSSmfa2hjg6ERVZgCokDm46wJkW5CUCIQDYDXfx6Uwau32TlOyp
                                  EG9ryvFxAU//cRmTPkCRplOOYAB3AA5XlLzzrqk+MxssmQez95Dfm8I9cTIl3SGp
                                  JaxhxU4hAAABlQUoNQ4AAAQDAEgwRgIhAP+/GbcDbxpdZHeOMQgJlXZaoZwsnkc3
                                  WIQH5vCqIY2LAiEAkrlT7eDVIpRiB9YLC57iLDBSdsO8QLnUrftL28ve0oswDQYJ
                                  KoZIhvcNAQELBQADggEBAA7li4pKDmf6aqfLhvpfg3+O51oq1wxXGgYHWoG5MnwN
                                  KXDBoDqBO54UW5qrpz/ph6uo1ZXCZpx14umGouUpAtZPgZA/o7jj8W3Rg5h42ByW
                                  NR4BugvCWPAYq1ny6rwOAhEF1yqtYQL7tDCAObep3oPg1/s02Z6kpGTG8WPfzZ3g
                                  pMFb+oFeCk3pE2tmOwo9GuF1ZhisngVmk715+8xcLrpZ37O8WHz7ahzBS/m6x6mt
                                  RxUCm5imHUfyIVog9HLg88s2CuNYmSFYulHfjiEQLAozIQyAxWESSSrHbLnj96BC
                                  +AmPZG8fhiR6IkIirHqAyDr95MJkq99dklclAEju9w4=
                                  -----END CERTIFICATE-----

                                  """;
}
