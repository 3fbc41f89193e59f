public enum ForgotPasswordStates
{
    EmailValidation,
    PasswordRecoveryConfirmation
}
