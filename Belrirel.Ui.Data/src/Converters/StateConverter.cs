/*
 * EF Core value converter that writes any T as a JSON string with default System.Text.Json options
 * and deserializes it back on load.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Belrirel.Ui.Data.Converters;

public class StateConverter<T> : ValueConverter<T, string>
{
    public StateConverter()
        : base(
            state => JsonSerializer.Serialize(state, (JsonSerializerOptions)null!),
            json => JsonSerializer.Deserialize<T>(json, (JsonSerializerOptions)null!)!)
    {
        
    }
}
