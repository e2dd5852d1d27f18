/*
 * String marshaller whose one conversion, native to managed, delegates to the library's UTF-8
 * string marshaller.
 */
using System.Runtime.InteropServices.Marshalling;

[CustomMarshaller(typeof(string), MarshalMode.Default, typeof(Utf8Marshaller))]
internal static class Utf8Marshaller
{
    public unsafe static string ConvertToManaged(byte* unmanaged)
    {
        return Utf8StringMarshaller.ConvertToManaged(unmanaged);
    }
}
