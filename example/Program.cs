/*
 * Prints the imported card's name, telephones, emails and postal addresses, then writes
 * VcardInfo's own export of it. It returns 1 when no existing file is named, and also when the
 * marker check or Import throws; otherwise it returns 0.
 */
using System;
using System.IO;
using TorleLix.Evrelix.Identity.Vcard;

// Reads the vCard file named on the command line and prints what VcardInfo makes of it.
if (args.Length == 0 || !File.Exists(args[0]))
{
    Console.WriteLine("usage: Example card.vcf (a vCard file)");
    return 1;
}

string text = File.ReadAllText(args[0]);
VcardInfo card = new VcardInfo();
try
{
    // A text with no BEGIN:VCARD, matched in any letter case, takes the same catch path as an
    // Import failure.
    if (text.IndexOf("BEGIN:VCARD", StringComparison.OrdinalIgnoreCase) < 0) throw new FormatException();
    card.Import(text);
}
catch (Exception)
{
    Console.WriteLine(args[0] + " is not a vCard.");
    return 1;
}

Console.WriteLine("Name: " + card.NameFormatted);
foreach (TelephoneInfo phone in card.Telephones)
    Console.WriteLine("Telephone: " + phone.PhoneNumber + " (" + phone.PhoneType + ")");
foreach (EmailInfo email in card.Emails)
    Console.WriteLine("Email: " + email.Address + " (" + email.EmailType + ")");
foreach (AddressInfo address in card.Addresses)
    Console.WriteLine("Address: " + address.Street + ", " + address.Locality + " " + address.PostalCode + ", " + address.Country + " (" + address.DeliveryType + ")");
Console.WriteLine();
Console.Write(card.Export());
return 0;
