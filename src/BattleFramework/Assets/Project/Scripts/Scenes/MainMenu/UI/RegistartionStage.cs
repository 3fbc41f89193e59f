// The steps of UIRegistration: e-mail, code from the mail, name and password.
public enum RegistartionStage
{
    /// <summary>
    /// Listed in the order a registration passes through them.
    /// </summary>
    EmailValidation,
    CodeConfirmation,
    CredentialsSet
}
