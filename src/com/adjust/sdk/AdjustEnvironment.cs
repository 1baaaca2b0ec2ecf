/*
 * Selects whether the Adjust SDK targets sandbox or production.
 */
namespace com.adjust.sdk {

public enum AdjustEnvironment {
    Sandbox,
    Production
}
}
