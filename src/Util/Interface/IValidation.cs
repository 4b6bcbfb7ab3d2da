/*
 * Contract with one parameterless Validate method that returns nothing, so any outcome leaves
 * through state changes or exceptions.
 */
namespace Elmetro.Di.FileUpload.Api.Util.Interface
{
    public interface IValidation
    {
        void Validate();
    }
}
