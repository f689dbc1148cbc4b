namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    /// <summary>
    /// The signed-in user.
    /// </summary>
    public class UserDto
    {
    }
}
